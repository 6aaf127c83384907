/*
 * Holds the process-wide set of localized strings and can reload it from the language saved in
 * preferences via PreferencesHelper.GetLanguage.
 */
using Brirarel.Util;

namespace Localization
{
    public static class CustomLocalization
    {
        public static MyLocalizationStrings Strings { get; private set; }

        public static void SetStrings(MyLocalizationStrings strings)
        {
            Strings = strings;
        }

        public static void UpdateStringsFromSettings(Android.Content.Context context)
        {
            SetStrings(PreferencesHelper.GetLanguage(context));
        }
    }
}
