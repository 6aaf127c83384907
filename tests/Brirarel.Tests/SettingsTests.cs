/*
 * Exercises the settings section of MainActivity and the dialogs, e-mails and pages it opens. The
 * constructor prepares one connected state. It loads a configuration from the ServerStandin
 * server, gives it a unique name and a single four-cell view showing the first channel, and saves
 * it. It then records that view as the last shown grid, opens MainActivity and reaches settings
 * through the drawer. Rows are tapped by the fixed positions in the constants, and outgoing mail,
 * store and website intents are read from ActivityStack.ExternalIntents. Dispose clears logged
 * dialogs and turns YandexMetricaReporter back on, since some tests switch it off.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using Brirarel.Controllers;
using Brirarel.Fragments;
using Brirarel.Network;
using Brirarel.Storage;
using Brirarel.UIControls.Dialogs;
using Brirarel.Util;
using Localization;
using Manager;
using Standin;
using Xunit;
using static Core.Helpers.SharedLogic;

namespace Brirarel.Tests
{
    /// <summary>The settings screen and what it opens: FPS, language, analytics, rating, support e-mail, about, agreement.</summary>
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Positions of rows in the settings RecyclerView; the tests tap rows by these numbers, so
        /// reordering the settings screen shifts them.
        /// </summary>
        const int FpsMultipictureRow = 1, LanguageRow = 9, MetricaRow = 10, ResetRow = 11, FeedbackRow = 13, VersionRow = 14, RatingRow = 15;

        readonly MainActivity _host;
        readonly Server _server;

        /// <summary>MainActivity connected to a server of the stand-in, on its settings section (drawer, Settings).</summary>
        public SettingsTests()
        {
            Phone.Start();
            CustomLocalization.SetStrings(new MyLocalizationStringsEn());
            // Result blocks the constructor on the async load, because a constructor cannot await.
            _server = (Server)new ServerConfigLoader(new AndroidHttpClient()).GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("admin123")).Result;
            // A fresh name per test keeps this server distinct from servers saved by earlier
            // tests.
            _server.ServerName = "settings-" + Guid.NewGuid().ToString("N");
            // The configuration's views are replaced by one Four-grid view whose cell 0 shows the
            // first active channel, so the grid opened later is known.
            _server.Views.Clear();
            var view = new UserView { Id = Guid.NewGuid(), Name = "Four", GreedView = Greed.Four };
            view.Dict.Add(0, _server.ActiveChannels[0].Id);
            _server.Views.Add(view);
            new ServersRepository(false).Save(_server);
            // Making this view the last shown grid decides which grid MainActivity opens.
            ApplicationManager.ConfigStorage.SaveLastShownGridId(_server.Views[0].Id);
            _host = Phone.OpenMain(_server);
            // The home menu item opens the drawer, from which nav_settings is chosen.
            Driver.Menu("home");
            Driver.Tap("nav_settings");
        }

        public void Dispose()
        {
            UiLog.Dialogs.Clear();
            // Tests that switch reporting off would otherwise leave it off for the tests that
            // follow.
            YandexMetricaReporter.IsEnabled = true;
            Phone.CloseAll();
        }

        /// <summary>
        /// Looks the fragment up anew on each use, so it finds the one present after a language
        /// switch or a restore; Single fails if none or several are attached.
        /// </summary>
        SettingsFragment Settings => _host.SupportFragmentManager.Fragments.OfType<SettingsFragment>().Single();

        /// <summary>
        /// The most recent intent the app sent outside itself, such as mail, store or browser.
        /// </summary>
        static Intent LastExternal() => ActivityStack.ExternalIntents.Last();

        [Fact]
        public void FpsPickedInSettingsIsTheFpsTheGridAsksFor()
        {
            Driver.Item("recycler_view", FpsMultipictureRow);
            // Typing 7 into the picker and confirming stores it, and the row's summary then shows
            // it.
            Driver.Type("number_picker", "7");
            Driver.Tap("dialog_ok_text_view");
            Assert.Contains(" 7", Driver.Screen());

            // The request log is cleared so that only the requests of the grid opened next are
            // checked.
            ServerStandin.Instance.ClearRequests();
            Driver.Menu("home");
            Driver.Tap("nav_view");
            Looper.RunFor(1000);
            // The grid's stream request carries the chosen rate as fps=7, with fullscreen=off for
            // a grid cell.
            Assert.Contains(ServerStandin.Instance.Requests, r => r.Query.Contains("fps=7&fullscreen=off"));
        }

        [Fact]
        public void ResetForgetsTheServersAndOpensTheServersList()
        {
            Driver.Item("recycler_view", ResetRow);
            Driver.DialogButton("positive");
            Looper.RunFor(300);

            Assert.DoesNotContain(new ServersRepository(false).GetAll(), s => s.FindServ == _server.FindServ);
            // Reset also clears the last shown grid id, which reads back as Guid.Empty.
            Assert.Equal(Guid.Empty, ApplicationManager.ConfigStorage.GetLastShownGridId());
            Assert.IsType<ServersActivity>(ActivityStack.Top);
        }

        [Fact]
        public void LanguageSwitchLocalizesTheSettingsScreen()
        {
            Driver.Item("recycler_view", LanguageRow);
            // Item 0 of the language list gives language Ru and item 1 gives English, as the
            // asserts that follow show.
            Driver.Item("listView", 0);

            Assert.Equal("Ru", CustomLocalization.Strings.Language);
            // The screen and the action bar show MyLocalizationStrings texts without being
            // reopened, so the switch applies at once.
            Assert.Equal(new MyLocalizationStrings().PrefVersionTitle, Settings.FindPreference("pref_version").Title);
            Assert.Equal(new MyLocalizationStrings().Settings, _host.SupportActionBar.Title);

            Driver.Item("recycler_view", LanguageRow);
            Driver.Item("listView", 1);
            Assert.Equal("Version", Settings.FindPreference("pref_version").Title);
        }

        [Fact]
        public void LanguageDialogRestoredBySystemStillSetsTheLanguage()
        {
            Driver.Item("recycler_view", LanguageRow);
            // The dialog the row opened is taken, then dismissed, keeping its arguments and tag
            // for the rebuild.
            var shown = _host.SupportFragmentManager.Fragments.OfType<CustomListPreferenceDialogFragment>().Single();
            shown.Dismiss();
            Looper.RunFor(100);

            // As the system restores it after the process is killed: parameterless constructor, saved arguments and target.
            var restored = new CustomListPreferenceDialogFragment { Arguments = shown.Arguments };
            // The rebuilt dialog gets only what the system keeps, the arguments, target fragment
            // and tag; choosing still sets the language.
            restored.SetTargetFragment(Settings, 0);
            restored.Show(_host.SupportFragmentManager, shown.Tag);
            Looper.RunFor(100);
            Driver.Item("listView", 0);

            Assert.Equal("Ru", CustomLocalization.Strings.Language);
        }

        [Fact]
        public void MetricaRowTappedAfterTheRowsAreReboundAsksOnce()
        {
            PreferencesHelper.SetIsMetricaEnabled(_host, false);
            // Reporting is off and the switch unchecked; switching to English then rebinds the
            // rows, which is the case under test.
            Settings.SetMetricaPreference(false);
            Driver.Item("recycler_view", LanguageRow);
            Driver.Item("listView", 1);
            // The row view is taken after the rebind, so the tap reaches the holder now on screen.
            var row = ((RecyclerView)Driver.Find("recycler_view")).FindViewHolderForLayoutPosition(MetricaRow).ItemView;
            int dialogs = UiLog.Dialogs.Count;

            // The tap is on the switch's frame, not on the switch itself.
            Driver.Tap(row.FindViewById(Resource.Id.switchWidgetFrame));

            // Exactly one new dialog appears, and the switch shows checked.
            Assert.Equal(dialogs + 1, UiLog.Dialogs.Count);
            Assert.True(((SwitchCompat)row.FindViewById(Resource.Id.switchWidget)).Checked);
        }

        [Fact]
        public void LowRatingWithMetricaOffSendsTheFeedbackEmail()
        {
            // With reporting off, a low rating is sent by e-mail instead of as an event.
            YandexMetricaReporter.IsEnabled = false;

            Driver.Item("recycler_view", RatingRow);
            Driver.Tap("star_2");
            Driver.Type("feedback", "too slow");
            Driver.Tap("yesButton");

            var mail = LastExternal();
            Assert.Equal("mailto:" + Rebranding.UxEmail, mail.Data.ToString());
            // The body joins the rating text, the star count 2 and the typed feedback.
            Assert.Equal(CustomLocalization.Strings.Rating + " 2. too slow", mail.GetStringExtra(Intent.ExtraText));
        }

        [Fact]
        public void LowRatingWithMetricaOnReportsTheFeedbackText()
        {
            Driver.Item("recycler_view", RatingRow);
            Driver.Tap("star_2");
            Driver.Type("feedback", "too slow");
            Driver.Tap("yesButton");

            // The event whose key ends in the star count carries the typed text under Feedback.
            var report = YandexMetricaReporter.Events.Last(e => e.Key.EndsWith(" 2"));
            Assert.Equal("too slow", report.Value["Feedback"]);
        }

        [Fact]
        public void GoodRatingOpensTheStorePage()
        {
            Driver.Item("recycler_view", RatingRow);
            Driver.Tap("star_5");
            Driver.Tap("yesButton");

            // With five stars no feedback is typed, and the store page opens.
            Assert.StartsWith("market://details?id=", LastExternal().Data.ToString());
        }

        [Fact]
        public void SupportEmailCarriesTheLogFile()
        {
            Driver.Item("recycler_view", FeedbackRow);

            var mail = LastExternal();
            Assert.Equal("mailto:" + Rebranding.SupportEmail, mail.Data.ToString());
            Assert.Equal(CustomLocalization.Strings.EmailTheme, mail.GetStringExtra(Intent.ExtraSubject));
            // The log file is attached as the stream extra of the mail.
            Assert.True(mail.HasExtra(Intent.ExtraStream));
        }

        [Fact]
        public void AboutShowsTheVersionAndOpensTheWebsite()
        {
            Driver.Item("recycler_view", VersionRow);
            Looper.RunFor(100);

            Assert.IsType<Logo>(ActivityStack.Top);
            Assert.Equal(CustomLocalization.Strings.Version, ((TextView)Driver.Find("version_text_view")).Text);
            // The version string ends in ": " followed by the app version from AndroidDeviceInfo.
            Assert.EndsWith(": " + new Core.DeviceInfo.AndroidDeviceInfo().AppVersion, CustomLocalization.Strings.Version);
            Driver.Tap("website_text_view");
            Assert.Equal(Rebranding.Website, LastExternal().Data.ToString());
        }

        [Fact]
        public void AgreementShowsOnceAndItsAnswerIsTheAnalyticsConsent()
        {
            // With first run set and reporting off, the agreement is shown.
            PreferencesHelper.SetIsFirstRun(_host, true);
            PreferencesHelper.SetIsMetricaEnabled(_host, false);

            AgreementDialog.ShowIfFirstRun(_host);
            Assert.Contains(CustomLocalization.Strings.AgreementTitle, Driver.Screen());
            Driver.DialogButton("positive");
            int dialogs = UiLog.Dialogs.Count;
            // Accepting cleared first run, so this second call logs no new dialog.
            AgreementDialog.ShowIfFirstRun(_host);

            Assert.Equal(dialogs, UiLog.Dialogs.Count);
            // Accepting also turns analytics on, both in the preferences and in the reporter.
            Assert.True(PreferencesHelper.IsMetricaEnabled(_host));
            Assert.True(YandexMetricaReporter.IsEnabled);
        }

        [Fact]
        public void DenyingTheAgreementFromTheSwitchTurnsTheSwitchBackOff()
        {
            PreferencesHelper.SetIsMetricaEnabled(_host, false);
            Settings.SetMetricaPreference(false);
            var row = ((RecyclerView)Driver.Find("recycler_view")).FindViewHolderForLayoutPosition(MetricaRow).ItemView;

            // Tapping the switch asks for the agreement; the negative answer leaves reporting off
            // everywhere and returns the switch to unchecked.
            Driver.Tap(row.FindViewById(Resource.Id.switchWidget));
            Driver.DialogButton("negative");

            Assert.False(PreferencesHelper.IsMetricaEnabled(_host));
            Assert.False(((SwitchCompat)row.FindViewById(Resource.Id.switchWidget)).Checked);
            Assert.False(YandexMetricaReporter.IsEnabled);
        }

        [Fact]
        public void AutomaticPromptFirstSetsItsFlagsThenWaitsForFiveStarts()
        {
            var prefs = PreferenceManagerOf(_host);
            // Removing the three feedback keys and setting five app starts makes the first call
            // the one that only sets up its flags.
            prefs.Edit().Remove("last_version_with_feedback").Remove("time_stamp_of_last_feedback").Remove("dont_request_feedback").PutInt("count_of_app_start", 5).Commit();
            int dialogs = UiLog.Dialogs.Count;

            new RatingReviewInteractor(Settings).ShowRatingReviewControllerIfNeeded(true);
            Looper.RunFor(100);
            Assert.Equal(dialogs, UiLog.Dialogs.Count);
            // The first call shows no dialog and records last_version_with_feedback as "0".
            Assert.Equal("0", prefs.GetString("last_version_with_feedback", null));

            new RatingReviewInteractor(Settings).ShowRatingReviewControllerIfNeeded(true);
            Looper.RunFor(100);
            // The second call, with the flags set and the start count at 5, shows the prompt.
            Assert.Equal(dialogs + 1, UiLog.Dialogs.Count);
        }

        /// <summary>
        /// Uses the support-library default preferences, where this test writes and reads the
        /// feedback keys.
        /// </summary>
        static ISharedPreferences PreferenceManagerOf(Context c) => Android.Support.V7.Preferences.PreferenceManager.GetDefaultSharedPreferences(c);
    }
}
