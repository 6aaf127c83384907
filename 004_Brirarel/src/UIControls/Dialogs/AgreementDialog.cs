/*
 * Shows a non-cancelable consent dialog. Its Allow or Deny answer is saved to preferences, applied
 * to YandexMetricaReporter and, when a settings fragment is given, shown on that fragment's
 * switch. The neutral button opens a details dialog whose only button reopens the consent dialog,
 * so leaving the details returns the user to the choice.
 */
using Android.Content;
using Android.Support.V7.App;
using Brirarel.Fragments;
using Brirarel.Util;
using static Core.Helpers.SharedLogic;
using static Localization.CustomLocalization;

namespace Brirarel.UIControls.Dialogs
{
    /// <summary>
    /// The analytics agreement: shown on the first run and when the statistics switch is turned on.
    /// The answer is stored, applied to the reporter and shown on the settings switch.
    /// </summary>
    public static class AgreementDialog
    {
        public static void ShowIfFirstRun(Context context)
        {
            // Shows the dialog only while the first-run flag is set; answering clears the flag, so
            // after an answer it is not shown again at start-up.
            if (PreferencesHelper.IsFirstRun(context))
                Show(context, null);
        }

        /// <summary>
        /// settings is null at first run; from the settings screen it lets the answer update the
        /// switch.
        /// </summary>
        public static void Show(Context context, SettingsFragment settings)
        {
            // Both dialogs are non-cancelable, so back or an outside tap cannot dismiss them
            // without an answer.
            new AlertDialog.Builder(context)
                .SetTitle(Strings.AgreementTitle)
                .SetMessage(Strings.AgreementPart1 + Strings.AgreementPart2 + Strings.AgreementPart3 + Strings.AgreementPart5)
                .SetCancelable(false)
                .SetPositiveButton(Strings.Allow, (o, e) => Answer(context, settings, true))
                .SetNegativeButton(Strings.Deny, (o, e) => Answer(context, settings, false))
                .SetNeutralButton(Strings.AgreementPart4.Trim(), (o, e) => new AlertDialog.Builder(context)
                    .SetTitle(Strings.AgreementAdvancedTitle.Trim())
                    .SetMessage(string.Concat(Strings.AgreementAdvancedPart1, Strings.AgreementAdvancedPart2, Strings.AgreementAdvancedPart3,
                        Strings.AgreementAdvancedPart4, Strings.AgreementAdvancedPart5, Strings.AgreementBulletListPart1,
                        Strings.AgreementBulletListPart2, Strings.AgreementBulletListPart3, Strings.AgreementBulletListPart4,
                        Strings.AgreementBulletListPart5, Strings.AgreementBulletListPart6, Strings.AgreementBulletListPart7,
                        Strings.AgreementBulletListPart8, Strings.AgreementAdvancedPart6, Strings.AgreementAdvancedPart7,
                        Strings.AgreementAdvancedPart8, Strings.AgreementAdvancedPart9, Strings.AgreementAdvancedPart10,
                        Strings.AgreementAdvancedPart11, Strings.AgreementAdvancedPart12, Strings.AgreementAdvancedPart13,
                        Strings.AgreementAdvancedPart14))
                    .SetCancelable(false)
                    .SetPositiveButton(Strings.Ok, (o2, e2) => Show(context, settings))
                    .Show())
                .Show();
        }

        /// <summary>
        /// Applies the answer in order: first-run flag off, stored choice, live reporter state,
        /// then the switch if a fragment was given.
        /// </summary>
        private static void Answer(Context context, SettingsFragment settings, bool allowed)
        {
            PreferencesHelper.SetIsFirstRun(context, false);
            PreferencesHelper.SetIsMetricaEnabled(context, allowed);
            YandexMetricaReporter.IsEnabled = allowed;
            settings?.SetMetricaPreference(allowed);
        }
    }
}
