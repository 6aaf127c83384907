namespace Core.Helpers.Rebranding
{
    /// <summary>
    /// Выбор брэнда Brirarel.
    /// </summary>
    public class BrirarelRebranding : IRebranding
    {
        /// <summary>
        /// Contact and store settings for the Brirarel brand; language settings and the Novosibirsk
        /// demo are both on.
        /// </summary>
        public Brand Brand => Brand.Brirarel;
        public bool IsLanguageSettingsAvailable => true;
        public bool IsNovosibirskDemoAvailable => true;
        public string DemoServerAddress => "demo.videoapp.example";
        public string Website => "http://www.videoapp.example";
        public string SupportEmail => "support@videoapp.example";
        public string InfoEmail => "info@videoapp.example";
        public string UxEmail => "ux@videoapp.example";
        public string PrivacyPolicyPage => "http://videoapp.example/o-kompanii/politika-kompanii-obrabotki-personalnyix-dannyix-redakcziya.html";
        public string AppstoreUrl => "itms://itunes.apple.com/us/app/videoapp/idAPP_STORE_ID?l=ru&ls=1&mt=8&action=write-review";
    }
}
