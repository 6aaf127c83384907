namespace Core.Helpers.Rebranding
{
    /// <summary>
    /// Выбор брэнда Lornelio.
    /// </summary>
    public class LornelioRebranding : IRebranding
    {
        /// <summary>
        /// Contact and store settings for the Lornelio brand; language settings and the Novosibirsk
        /// demo are turned off.
        /// </summary>
        public Brand Brand => Brand.Lornelio;
        public bool IsLanguageSettingsAvailable => false;
        public bool IsNovosibirskDemoAvailable => false;
        public string DemoServerAddress => "demo.videosuite.example";
        public string Website => "http://www.videosuite.example";
        public string SupportEmail => "support@videosuite.example";
        public string InfoEmail => "info@videosuite.example";
        public string UxEmail => "ux@videosuite.example";
        public string PrivacyPolicyPage => "http://cctv.videosuite.example/privacy";
        public string AppstoreUrl => "itms://itunes.apple.com/us/app/videosuite/idAPP_STORE_ID?l=en&ls=1&mt=8&action=write-review";
    }
}
