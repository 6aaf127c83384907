/*
 * Drives FullscreenActivity's archive mode through Driver and Looper, then checks two things: the
 * video and archive-fragment requests in ServerStandin's log, and the time text and timeline strip
 * on screen. The constructor gives each test a fresh phone and Dispose closes every screen
 * afterwards. FullscreenTests supplies connecting, channel ids and waiting. OpenArchive starts the
 * activity straight in the archive at a UTC instant, and ShownTime reads the time label. Times
 * sent to the server are compared as fixed dd.MM.yyyy strings, in UTC. Times on screen are rebuilt
 * in local time through Shown before they are compared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Brirarel.Controllers;
using Manager;
using Brirarel.Views.ArchiveTimeline;
using Standin;
using Xunit;
using static Localization.CustomLocalization;

namespace Brirarel.Tests
{
    public class ArchiveTests : IDisposable
    {
        /// <summary>
        /// The assertions expect recordings on this day starting at 08:00 and 10:00 UTC, so this
        /// instant lies ten minutes into the first one.
        /// </summary>
        private static readonly DateTime Recorded = new DateTime(2024, 3, 5, 8, 10, 0, DateTimeKind.Utc);

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts on a freshly started
        /// phone.
        /// </summary>
        public ArchiveTests() => Phone.Start();

        /// <summary>
        /// Closes all screens so no activity from one test is still running in the next.
        /// </summary>
        public void Dispose() => Phone.CloseAll();

        /// <summary>The query of the last video stream the server stand-in saw for a camera.</summary>
        private static Dictionary<string, string> LastStream(Server server, string camera) =>
            ServerStandin.Instance.Requests.Last(r => r.Path == "/video" && r.Params.GetValueOrDefault("channelid") == FullscreenTests.Channel(server, camera)).Params;

        /// <summary>
        /// The label whose text Shown builds expectations for; it holds the Archive prefix followed
        /// by the local time.
        /// </summary>
        private static string ShownTime(Activity activity) => activity.FindViewById<TextView>(Resource.Id.fullscreen_time).Text;

        /// <summary>The archive time as the screen shows it, to the given precision.</summary>
        private static string Shown(DateTime utc, string format = "dd.MM.yy HH:mm:ss") => Strings.Archive + " " + utc.ToLocalTime().ToString(format, CultureInfo.InvariantCulture);

        /// <summary>Fullscreen opened in the archive at a time, as a push notification opens it.</summary>
        private static FullscreenActivity OpenArchive(Server server, string camera, DateTime utc)
        {
            var intent = new Intent(Application.Context, typeof(FullscreenActivity));
            intent.PutExtra(FullscreenActivity.ServerIdBundleKey, server.Id.ToString());
            intent.PutExtra(FullscreenActivity.CameraIdBundleKey, FullscreenTests.Channel(server, camera));
            // ToBinary packs the ticks and the Kind into one long, so the value keeps its UTC kind
            // through the intent extra.
            intent.PutExtra(FullscreenActivity.ArchiveTimestampBundleKey, utc.ToBinary());
            // Runs the UI for 2500 ms, so the first archive stream request is already in the log
            // when the test asserts.
            return Phone.Open<FullscreenActivity>(intent, 2500);
        }

        /// <summary>
        /// Enters the archive from live view by typing a date and time, then changes speed and
        /// direction, pauses, and goes back to live.
        /// </summary>
        [Fact]
        public async Task ArchivePlaysFromTheTypedTimeAtTheChosenSpeedAndDirectionWithTheRecordingsOnTheTimeline()
        {
            var server = await FullscreenTests.ConnectAsync();
            var activity = FullscreenTests.Open(server, "Entrance", 1000);

            Driver.Tap("realtime_toolbar_archive");
            Looper.RunFor(500);
            Driver.Menu("archive_menu_date_time");
            // The pickers take local time, but the request below expects 08:10:00, the UTC value,
            // so the time is converted back before the server is asked.
            Driver.Type("archive_date_picker", Recorded.ToLocalTime().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Driver.Type("archive_time_picker", Recorded.ToLocalTime().ToString("HH:mm", CultureInfo.InvariantCulture));
            Driver.DialogButton("positive");
            Looper.RunFor(2000);

            var stream = LastStream(server, "Entrance");
            // Comparing one tuple checks all four query values in a single assertion; speed 1 and
            // forward are what a freshly chosen time plays with.
            Assert.Equal(("archive", "05.03.2024 08:10:00", "1", "True"), (stream["mode"], stream["starttime"], stream["speed"], stream["isforward"]));
            // In a DateTime format the trailing 0 is copied literally, so the expectation ends in
            // "08:10:0" (local) and matches any second from 00 to 09 while playback moves on.
            Assert.StartsWith(Shown(Recorded, "dd.MM.yy HH:mm:0"), ShownTime(activity));
            // Single fails unless the view tree holds exactly one timeline strip.
            var fragments = ViewDump.Walk(activity.Window.DecorView).OfType<TimelineStripView>().Single().Fragments;
            Assert.Equal(new[] {Recorded.Date.AddHours(8), Recorded.Date.AddHours(10)}, fragments.Select(f => f.FromTime));

            // Choosing 5x and tapping backward must produce a new stream request carrying both
            // changes.
            Driver.Menu("archive_menu_speed");
            Driver.DialogButton("5x");
            Driver.Tap("archive_toolbar_backward");
            Looper.RunFor(1000);
            stream = LastStream(server, "Entrance");
            Assert.Equal(("5", "False"), (stream["speed"], stream["isforward"]));

            Driver.Tap("archive_toolbar_pause");
            // The first 200 ms let the pause take effect; after that the label must not change
            // over a further second.
            Looper.RunFor(200);
            var paused = ShownTime(activity);
            Looper.RunFor(1000);
            Assert.Equal(paused, ShownTime(activity));

            Driver.Tap("archive_toolbar_realtime");
            Looper.RunFor(1000);
            // A live request carries no mode parameter at all, which is how it differs from an
            // archive one.
            Assert.False(LastStream(server, "Entrance").ContainsKey("mode"));
            Assert.True(activity.FindViewById(Resource.Id.realtime_toolbar_archive).IsShown);
        }

        /// <summary>
        /// Opens straight into the archive, drags the timeline 500 px to the left, then taps it.
        /// </summary>
        [Fact]
        public async Task OpenedAtATimestampATapOnTheScrolledTimelinePlaysFromTheTimeUnderTheFinger()
        {
            var server = await FullscreenTests.ConnectAsync();
            var activity = OpenArchive(server, "Entrance", Recorded);
            Assert.Equal("05.03.2024 08:10:00", LastStream(server, "Entrance")["starttime"]);

            Driver.Drag("TimelineView", 900, 40, 400, 40);
            Driver.Tap("TimelineView");
            Looper.RunFor(1500);

            // 500 px of a 7000 px day later: about 1 h 43 min on, in the gap before the 10:00 recording.
            var start = DateTime.ParseExact(LastStream(server, "Entrance")["starttime"], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            // The 95 to 110 minute window brackets the expected shift of about 103 minutes,
            // leaving room for rounding from pixels to time.
            Assert.InRange(start, Recorded.AddMinutes(95), Recorded.AddMinutes(110));
            // The request keeps the tapped time, which falls in the gap, while the screen shows
            // the start of the 10:00 recording.
            Assert.StartsWith(Shown(Recorded.Date.AddHours(10), "dd.MM.yy HH:mm"), ShownTime(activity));
        }

        /// <summary>
        /// Playing backward from two seconds after 07:00 must reach the start of Parking's first
        /// recording within the six seconds run.
        /// </summary>
        [Fact]
        public async Task PlayingBackPastTheFirstRecordingEndsTheArchive()
        {
            var server = await FullscreenTests.ConnectAsync();
            var activity = OpenArchive(server, "Parking", new DateTime(2024, 3, 5, 7, 0, 2, DateTimeKind.Utc));

            Driver.Tap("archive_toolbar_backward");
            Looper.RunFor(6000);

            Assert.Equal(Strings.ArchiveEnded, activity.FindViewById<TextView>(Resource.Id.fullscreen_placeholder).Text);
            Assert.Equal(ViewStates.Visible, activity.FindViewById(Resource.Id.fullscreen_placeholder).Visibility);
            // As in the first test, the literal trailing 0 accepts any second from 07:00:00 to
            // 07:00:09.
            Assert.StartsWith(Shown(new DateTime(2024, 3, 5, 7, 0, 0, DateTimeKind.Utc), "dd.MM.yy HH:mm:0"), ShownTime(activity));
        }

        /// <summary>
        /// Under fi-FI the time separator is not a colon, so any request time formatted with the
        /// current culture would fail the exact parses below.
        /// </summary>
        [Fact]
        public async Task OnAFinnishPhoneTheArchiveAsksForItsTimesWithColonsAndShowsTheRecordings()
        {
            // Both values are saved so the finally block restores them even when an assertion
            // throws.
            var (culture, defaultCulture) = (CultureInfo.CurrentCulture, CultureInfo.DefaultThreadCurrentCulture);
            // The default thread culture is set as well, so threads the app starts after this
            // point also use fi-FI.
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("fi-FI");
            try
            {
                var server = await FullscreenTests.ConnectAsync();
                var activity = OpenArchive(server, "Entrance", Recorded);

                Assert.Equal("05.03.2024 08:10:00", LastStream(server, "Entrance")["starttime"]);
                var window = ServerStandin.Instance.Requests.Last(r => r.Path == "/archivefragments").Params;
                // ParseExact throws on any mismatch, so Assert.All fails if either window bound is
                // not in the invariant colon format; the single H accepts hours without a leading
                // zero.
                Assert.All(new[] {window["fromtime"], window["totime"]}, t => DateTime.ParseExact(t, "dd.MM.yyyy H:mm:ss.fff", CultureInfo.InvariantCulture));
                var fragments = ViewDump.Walk(activity.Window.DecorView).OfType<TimelineStripView>().Single().Fragments;
                Assert.Equal(new[] {Recorded.Date.AddHours(8), Recorded.Date.AddHours(10)}, fragments.Select(f => f.FromTime));

                // With storage permission granted, the screenshot goes straight on to ask for the
                // frame.
                Permissions.Granted.Add(Android.Manifest.Permission.WriteExternalStorage);
                Driver.Tap("archive_toolbar_screenshot");
                Assert.True(FullscreenTests.WaitFor(() => ServerStandin.Instance.Requests.Any(r => r.Params.GetValueOrDefault("oneframeonly") == "true" && r.Params.ContainsKey("starttime"))));
                var frame = ServerStandin.Instance.Requests.Last(r => r.Params.GetValueOrDefault("oneframeonly") == "true" && r.Params.ContainsKey("starttime")).Params;
                // Trim allows surrounding whitespace in the value; ParseExact still throws unless
                // the time uses colons.
                DateTime.ParseExact(frame["starttime"].Trim(), "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            finally
            {
                (CultureInfo.CurrentCulture, CultureInfo.DefaultThreadCurrentCulture) = (culture, defaultCulture);
            }
        }

        /// <summary>
        /// A serializer built at run time appears as a new dynamic assembly. If the count is
        /// unchanged after three more loads, then no serializer was built.
        /// </summary>
        [Fact]
        public async Task EachTimelineLoadReadsTheRecordingsWithoutMakingANewSerializer()
        {
            var server = await FullscreenTests.ConnectAsync();
            OpenArchive(server, "Entrance", Recorded);
            int loads = ServerStandin.Instance.Requests.Count(r => r.Path == "/archivefragments");
            int generated = AppDomain.CurrentDomain.GetAssemblies().Count(a => a.IsDynamic);

            // Each hour is a different time on the same day, so each choice makes the timeline
            // load its fragments again.
            foreach (var hour in new[] { 7, 9, 11 })
            {
                Driver.Menu("archive_menu_date_time");
                Driver.Type("archive_time_picker", Recorded.Date.AddHours(hour).ToLocalTime().ToString("HH:mm", CultureInfo.InvariantCulture));
                Driver.DialogButton("positive");
                Looper.RunFor(1500);
            }

            // Requires at least one new fragments request per chosen time, so the dynamic-assembly
            // check below covers real loads.
            Assert.True(ServerStandin.Instance.Requests.Count(r => r.Path == "/archivefragments") >= loads + 3);
            Assert.Equal(generated, AppDomain.CurrentDomain.GetAssemblies().Count(a => a.IsDynamic));
        }
    }
}
