/*
 * Builds the settings screen from an XML preference resource, relabels its entries with the
 * current localized strings, and wires handlers for the consent switch, feedback mail, the version
 * screen, app rating, language switching and a confirmed full reset. OnCreatePreferences loads the
 * hierarchy and calls Localize before it attaches any handlers, so the language entry may already
 * be gone by then. OnPreferenceChange runs Localize again after a language change, so labels
 * update without rebuilding the screen. The two custom preference types get their own dialog
 * fragments. Exceptions during setup and in most handlers are logged with a fixed identifier
 * instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Preferences;
using Android.Support.V7.Widget;
using Android.Views;
using static Core.Helpers.SharedLogic;
using Localization;
using Brirarel.Controllers;
using Manager;
using Brirarel.Storage;
using Brirarel.UIControls.CustomPreferences;
using Brirarel.UIControls.Dialogs;
using Brirarel.Util;
using Environment = System.Environment;

namespace Brirarel.Fragments
{
    public class SettingsFragment : PreferenceFragmentCompat, Preference.IOnPreferenceChangeListener        
    {
        /// <summary>
        /// Read from Rebranding in OnCreatePreferences before Localize runs. Localize uses it to
        /// decide whether to remove the language entry, and the same flag decides whether a change
        /// listener is attached to that entry.
        /// </summary>
        private bool _isLanguageSettingsAvailable;
        public static readonly string RetainedFragmentKey = "com.brirarel.mobile.SettingsFragment";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Keeps this fragment object across configuration changes such as rotation, so its
            // fields survive while its view is rebuilt.
            RetainInstance = true;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            // The title and subtitle change only when the host is an AppCompatActivity that has a
            // support action bar; otherwise the method returns without touching anything.
            var actionBar = (Activity as AppCompatActivity)?.SupportActionBar;

            if (actionBar == null)
                return;

            actionBar.Subtitle = null;
            actionBar.Title = CustomLocalization.Strings.Settings;
        }        

        /// <summary>
        /// Looks up the consent switch by the same resource key the toggle handler uses and sets
        /// its shown value. If the found preference is not a CustomSwitchTextPreference, nothing
        /// happens.
        /// </summary>
        public void SetMetricaPreference(bool isEnabled)
        {
            var metricPreference = FindPreference(Resources.GetString(Resource.String.pref_third_party_software_access_authorization_without_asking)) as CustomSwitchTextPreference;

            if (metricPreference != null)
                metricPreference.CurrentValue = isEnabled;
                
        }       

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            try
            {
                // Adds a divider between rows of the preference list. A missing recycler view is
                // skipped through the null-conditional call, and any exception here is logged so
                // opening settings does not fail.
                var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
                recyclerView?.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.VERTICAL_LIST));
                YandexMetricaReporter.ReportEvent("Перешел в настройки");
            }
            catch (Exception e)
            {
                ApplicationManager.Log.LogError(e, "BEE9791A-2DE1-49D7-BED7-CD45AA1092C1", "Открытие окна настроек");
            }            
        }      

        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            try
            {
                // This must run first, because every FindPreference call below depends on the
                // hierarchy it creates.
                SetPreferencesFromResource(Resource.Xml.settings, rootKey);                
                _isLanguageSettingsAvailable = Rebranding.IsLanguageSettingsAvailable;

                // Runs before the handlers are attached. When language settings are unavailable,
                // it removes the language entry from the "other" category at this point.
                Localize();                                

                ((CustomSwitchTextPreference)FindPreference(Resources.GetString(Resource.String.pref_third_party_software_access_authorization_without_asking))).SwitchToggled += isOn =>
                {
                    // Turning the switch on does not enable reporting directly; it opens the
                    // agreement dialog and passes it this fragment. Turning the switch off
                    // disables the reporter immediately.
                    if (isOn)
                        AgreementDialog.Show(Context, this);
                    else
                        YandexMetricaReporter.IsEnabled = false;
                };

                FindPreference(Resources.GetString(Resource.String.pref_feedback)).PreferenceClick +=
                    ConnectToMailService;

                FindPreference(Resources.GetString(Resource.String.pref_version)).PreferenceClick += (sender, args) =>
                {
                    var intent = new Intent(Context, typeof(Logo));
                    StartActivity(intent);
                    YandexMetricaReporter.ReportEvent("Открыл версию приложения");
                };

                FindPreference(Resources.GetString(Resource.String.pref_rating_review)).PreferenceClick += (sender, args) =>
                {
                    ShowRateAppView();
                };
                
                // The listener is attached only when language settings are available; otherwise
                // Localize has already removed this entry.
                if (_isLanguageSettingsAvailable)
                {
                    FindPreference(Resources.GetString(Resource.String.pref_language)).OnPreferenceChangeListener =
                        this;
                }                

                FindPreference(Resources.GetString(Resource.String.pref_reset)).PreferenceClick += (sender, args)
                    =>
                {
                    // A yes/no dialog guards the reset. The No handler is empty, so choosing No
                    // only dismisses the dialog.
                    var builder = new AlertDialog.Builder(Context);
                    builder
                        .SetTitle(CustomLocalization.Strings.ResetDialog)
                        .SetNegativeButton(CustomLocalization.Strings.No,
                            (o, eventArgs) => { })
                        .SetPositiveButton(CustomLocalization.Strings.Yes,
                            (o, eventArgs) =>
                            {
                                // After the stored data is wiped, the host activity is finished.
                                // ServersActivity is started and the event reported only when the
                                // host is MainActivity; from any other host the flow ends with the
                                // finish.
                                ResetPreferences();
                                Activity?.Finish();
                                if (!(Activity is MainActivity))
                                    return;

                                var intent = new Intent(Context, typeof(ServersActivity));
                                StartActivity(intent);
                                YandexMetricaReporter.ReportEvent("Выбрал сброс настроек");
                            })
                        .Create()
                        .Show();
                };
            }
            catch (Exception e)
            {
                ApplicationManager.Log?.LogError(
                    e,
                    "E824F61B-C80B-40DB-AB69-B926D17C1E9F",
                    "Создание экрана настроек");
            }
        }

        /// <summary>
        /// Builds the mail body from a greeting line, a problem-description line, a blank line and
        /// a closing suggestion. It starts the EmailIntent through the host activity with the mail
        /// request code, so the result goes to the activity and not to this fragment. Any exception
        /// is logged and then shown to the user as an error dialog.
        /// </summary>
        private void ConnectToMailService(object sender, Preference.PreferenceClickEventArgs args)
        {
            try
            {
                var text = CustomLocalization.Strings.GoodMorning + Environment.NewLine +
                           CustomLocalization.Strings.HelpToSolveProblem + Environment.NewLine +
                           Environment.NewLine + CustomLocalization.Strings.AppropriateSuggestion;

                // The intent is disposed when the using block ends, after StartActivityForResult
                // has already been called with it.
                using(var intent = new EmailIntent(Rebranding.SupportEmail, CustomLocalization.Strings.EmailTheme, text, true))
                {
                    Activity.StartActivityForResult(intent, (int)UIControls.Numbers.RequestCode.MailServiceCode);
                    YandexMetricaReporter.ReportEvent("Выбрал обратную связь");
                }                                                
            }
            catch (Exception e)
            {
                ApplicationManager.Log?.LogError(e, "B295CEAD-891D-4404-AE3D-5527478C7447",
                    "Error while connecting to mail service");

                ShowMailConnectionError();
            }
        }

        void ShowMailConnectionError()
        {
            var dialog = McErrorDialog.NewInstance(CustomLocalization.Strings.MailServiceConnectionError);
            // With Cancelable set to false, a back press or a touch outside the dialog does not
            // dismiss it.
            dialog.Cancelable = false;
            dialog.Show(Activity.SupportFragmentManager, "tag");
        }

        /// <summary>
        /// Each custom preference type gets its own dialog fragment. SetTargetFragment(this, 0)
        /// links that fragment back to this one, and the preference key serves as the fragment tag.
        /// Any other preference type goes to the base implementation.
        /// </summary>
        public override void OnDisplayPreferenceDialog(Preference preference)
        {
            if (preference is NumberPickerPreference numberPickerPreference)
            {

                DialogFragment dialogFragment =
                    new NumberPickerDialogFragment(numberPickerPreference);
                dialogFragment.SetTargetFragment(this, 0);
                dialogFragment.Show(FragmentManager, numberPickerPreference.Key);
                return;
            }

            if (preference is CustomListPreference listPreference)
            {
                var customListPreferenceDialogFragment =
                    new CustomListPreferenceDialogFragment(listPreference);
                customListPreferenceDialogFragment.SetTargetFragment(this, 0);
                customListPreferenceDialogFragment.Show(FragmentManager, listPreference.Key);
                return;
            }

            base.OnDisplayPreferenceDialog(preference);
        }

        /// <summary>
        /// Returns true for every preference, so each change is accepted. Only a change to the
        /// language entry does extra work: strings are reloaded from settings, this screen is
        /// relabelled and, when the host is MainActivity, that activity is relabelled as well.
        /// </summary>
        public bool OnPreferenceChange(Preference preference, Java.Lang.Object newValue)
        {            
            if (preference.Key == Resources.GetString(Resource.String.pref_language))
            {
                try
                {
                    CustomLocalization.UpdateStringsFromSettings(Context);
                    Localize();
                    (Activity as MainActivity)?.Localize();
                    YandexMetricaReporter.ReportEvent("Изменил язык приложения");
                }
                catch (Exception e)
                {
                    ApplicationManager.Log?.LogError(e, "7364FA0F-39B9-48C1-8D15-B1833A6511D4", "Ошибка при обработке события изменения языка");
                }
            }

            return true;
        }

        /// <summary>
        /// Sets titles and summaries by their preference keys. Most keys are literal strings, but
        /// the consent switch is found through a resource string. If no strings are loaded yet, the
        /// method returns and changes nothing.
        /// </summary>
        private void Localize()
        {
            var strings = CustomLocalization.Strings;
            if (strings == null)
                return;

            var pref = FindPreference("pref_video_settings");
            pref.Title = strings.PrefCategoryImage;

            // The "other" category is kept in its own variable because the language entry is later
            // removed from it.
            var category = (PreferenceCategory) FindPreference("pref_other_settings");
            category.Title = strings.PrefCategoryOther;

            pref = FindPreference("pref_about");
            pref.Title = strings.PrefCategoryAbout;

            pref = FindPreference("pref_fps_multipicture");
            pref.Title = strings.PrefFpsMultipictureTitle;
            pref.Summary = strings.PrefFpsMultipictureSummary;

            pref = FindPreference("pref_fps_fullscreen");
            pref.Title = strings.PrefFpFullscreenTitle;
            pref.Summary = strings.PrefFpsFullscreenSummary;

            pref = FindPreference("pref_use_h264");
            pref.Title = strings.PrefTranscodingTitle;
            pref.Summary = strings.PrefTranscodingSummary;

            pref = FindPreference("pref_proportions");
            pref.Title = strings.PrefProportionsTitle;

            if (pref is CustomListPreference prefAsList)
            {
                // Maps the stored integer to a label: 0 gives Auto, 1 gives NotSave and 2 gives
                // Save. For example, a CurrentValue of 2 shows strings.Save as the summary. Any
                // other value leaves the summary as it was.
                var valueMappings = new Dictionary<int, string> {{0, strings.Auto}, {1, strings.NotSave}, {2, strings.Save}};

                if (valueMappings.ContainsKey(prefAsList.CurrentValue))
                     pref.Summary = valueMappings[prefAsList.CurrentValue];
            }

            pref = FindPreference("pref_screen_orient");
            pref.Title = strings.Orientation;

            pref = FindPreference("pref_hide_bar");
            pref.Title = strings.PrefHideBarTitle;
            pref.Summary = strings.PrefHideBarSummary;

            pref = FindPreference("pref_wakelock");
            pref.Title = strings.PrefWakeLockTitle;
            pref.Summary = strings.PrefWakeLockSummary;

            pref = FindPreference("pref_reset");
            pref.Title = strings.PrefResetTitle;
            pref.Summary = strings.PrefResetSummary;

            pref = FindPreference("pref_language");
            pref.Title = strings.PrefLanguageTitle;

            // The entry receives its title first and is then removed from the "other" category, so
            // the code expects the language entry to sit in that category.
            if (!_isLanguageSettingsAvailable)
                category.RemovePreference(pref);

            pref = FindPreference(Resources.GetString(Resource.String.pref_third_party_software_access_authorization_without_asking));
            pref.Title = strings.PrefMetricaTitle;
            pref.Summary = strings.PrefMetricaSummary;

            pref = FindPreference("pref_feedback");
            pref.Title = strings.PrefFeedbackTitle;
            pref.Summary = strings.PrefFeedbackSummary;

            pref = FindPreference("pref_version");
            pref.Title = strings.PrefVersionTitle;
            pref.Summary = strings.PrefVersionNumber;

            pref = FindPreference("pref_rating_review");
            pref.Title = strings.RateApp;
            pref.Summary = strings.RateAppDescription;

            // The action bar title is reset here too, so a language change also updates the bar.
            var actionBar = (Activity as AppCompatActivity)?.SupportActionBar;
            if (actionBar != null)
                actionBar.Title = strings.Settings;
        }

        /// <summary>
        /// Clears the stored preferences, deletes every saved server, and writes Guid.Empty over
        /// the stored autoconnect server id and the last shown grid id.
        /// </summary>
        private void ResetPreferences()
        {
            var storage = new ServersRepository(false);
            PreferencesHelper.ResetPreferences(Context);
            storage.DeleteAll();
            ApplicationManager.ConfigStorage.SaveAutoconnectingServerId(Guid.Empty);
            ApplicationManager.ConfigStorage.SaveLastShownGridId(Guid.Empty);
        }

        private void ShowRateAppView()
        {
            try
            {
                // A failure in the rating module is logged and swallowed, so tapping the rating
                // entry does not crash the screen.
                var rateAppInteractor = new RatingReviewInteractor(this);
                rateAppInteractor.ShowRatingReviewControllerIfNeeded(false);
            }
            catch (Exception e)
            {
                ApplicationManager.Log.LogError(e, "270dde33-e67b-4122-b58d-d3f46bc70f71", "Ошибка модуля вычисления показа оценки приложения");
            }
        }
    }
}
