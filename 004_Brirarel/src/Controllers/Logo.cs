/*
 * Fills the about screen: the version label from localization, plus two links taken from
 * Rebranding, each showing its address as text and opening it in the system viewer when tapped.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Localization;
using static Core.Helpers.SharedLogic;

namespace Brirarel.Controllers
{
    /// <summary>
    /// About screen: the app version and the brand's website and privacy policy links.
    /// </summary>
    [Activity(Label = "Logo")]
    public class Logo : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_logo);
            SupportActionBar.Title = CustomLocalization.Strings.About;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            FindViewById<TextView>(Resource.Id.version_text_view).Text = CustomLocalization.Strings.Version;
            ShowLink(Resource.Id.website_text_view, Rebranding.Website);
            ShowLink(Resource.Id.privacy_policy_text_view, Rebranding.PrivacyPolicyPage);
        }

        /// <summary>
        /// The label shows the same string that is opened, so the displayed address is exactly what
        /// the tap opens.
        /// </summary>
        private void ShowLink(int viewId, string url)
        {
            var view = FindViewById<TextView>(viewId);
            view.Text = url;
            view.Click += (sender, args) => StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
        }
    }
}
