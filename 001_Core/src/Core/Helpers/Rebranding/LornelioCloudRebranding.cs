namespace Core.Helpers.Rebranding
{
    /// <summary>
    /// IRebranding values for the LornelioCloud brand; every member is a constant, so a new value
    /// here changes this brand only.
    /// </summary>
    public class LornelioCloudRebranding : IRebranding
    {
        public Brand Brand => Brand.LornelioCloud;

        public bool IsLanguageSettingsAvailable => false;

        public bool IsNovosibirskDemoAvailable => false;

        public string DemoServerAddress => "demo.lornelio.example";

        public string Website => "https://cloud.lornelio.example";

        public string SupportEmail => "support@lornelio.example";

        public string InfoEmail => "info@lornelio.example";

        public string UxEmail => "ux@lornelio.example";

        public string PrivacyPolicyPage => "http://cctv.lornelio.example/privacy";

        /// <summary>
        /// The itms scheme with action=write-review opens the store review page rather than the web
        /// listing.
        /// </summary>
        public string AppstoreUrl => "itms://itunes.apple.com/us/app/lornelio-cloud/idAPP_STORE_ID?l=en&ls=1&mt=8&action=write-review";
    }
}
