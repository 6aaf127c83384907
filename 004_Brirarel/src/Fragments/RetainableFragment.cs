/*
 * Base for fragments that keep their instance across configuration changes and that load the
 * localized strings from settings when none are loaded yet.
 */
using Android.OS;
using Android.Support.V4.App;
using Localization;

namespace Brirarel.Fragments
{
    public abstract class RetainableFragment : Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RetainInstance = true;
            if (CustomLocalization.Strings == null)
            {
                CustomLocalization.UpdateStringsFromSettings(Context);
            }
        }
    }
}
