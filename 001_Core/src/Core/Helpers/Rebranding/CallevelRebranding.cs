namespace Core.Helpers.Rebranding
{
    /// <summary>
    /// Выбор брэнда CALLEVEL.
    /// </summary>
    public class CallevelRebranding : IRebranding
    {
        /// <summary>
        /// Contact and store settings for the CALLEVEL brand; language settings are on and the
        /// Novosibirsk demo is off.
        /// </summary>
        public Brand Brand => Brand.CALLEVEL;
        public bool IsLanguageSettingsAvailable => true;
        public bool IsNovosibirskDemoAvailable => false;
        public string DemoServerAddress => "demo.videoapp.example";
        public string Website => "http://www.videoapp.example";
        public string SupportEmail => "support@videoapp.example";
        public string InfoEmail => "info@videoapp.example";
        public string UxEmail => "ux@videoapp.example";
        public string PrivacyPolicyPage => "http://videoapp.example/o-kompanii/politika-kompanii-obrabotki-personalnyix-dannyix-redakcziya.html";
        public string AppstoreUrl => "itms://itunes.apple.com/us/app/partner-app/idAPP_STORE_ID?l=ru&ls=1&mt=8&action=write-review";
    }
}
