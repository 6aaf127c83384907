/*
 * Provides shared helpers and tests FullscreenActivity's live playback. ConnectAsync loads the
 * server configuration from ServerStandin, stores it and clears the request log, so each test sees
 * only the requests it causes. Channel turns a camera name into its channel id, and Open places
 * that id in an intent. Tests drive the UI with Driver and Looper. They check stream requests,
 * dialogs, toasts, the shown views and, where nothing is exposed, private fields read by
 * reflection. ArchiveTests reuses ConnectAsync, Channel and WaitFor.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Brirarel.Controllers;
using Brirarel.Network;
using Brirarel.Storage;
using Brirarel.Views;
using Manager;
using Standin;
using Xunit;
using static Localization.CustomLocalization;

namespace Brirarel.Tests
{
    public class FullscreenTests : IDisposable
    {
        /// <summary>
        /// A new instance per test starts the phone again before each test.
        /// </summary>
        public FullscreenTests() => Phone.Start();

        public void Dispose() => Phone.CloseAll();

        /// <summary>The stand-in's server as the only stored server, as after connecting to it; its request log starts empty.</summary>
        internal static async Task<Server> ConnectAsync()
        {
            // The loader is given the MD5 of the password, the same form SaveServer stores
            // elsewhere; its result is cast to Server.
            var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("admin123"));
            var repository = new ServersRepository();
            repository.DeleteAll();
            repository.Save(server);
            // Clearing comes after the configuration download, so the log holds none of the
            // requests made while connecting.
            ServerStandin.Instance.ClearRequests();
            return server;
        }

        /// <summary>Fullscreen of a camera as a grid cell opens it (no view: the pages are all cameras), run a while.</summary>
        internal static FullscreenActivity Open(Server server, string camera, int ms = 2500)
        {
            // Only the server and camera extras are set. Without a timestamp extra the activity
            // opens live, unlike ArchiveTests.OpenArchive.
            var intent = new Intent(Application.Context, typeof(FullscreenActivity));
            intent.PutExtra(FullscreenActivity.ServerIdBundleKey, server.Id.ToString());
            intent.PutExtra(FullscreenActivity.CameraIdBundleKey, Channel(server, camera));
            return Phone.Open<FullscreenActivity>(intent, ms);
        }

        /// <summary>
        /// First throws if no active channel has the name; the id is returned as a string because
        /// intent extras and logged query values are strings.
        /// </summary>
        internal static string Channel(Server server, string camera) => server.ActiveChannels.First(c => c.Name == camera).Id.ToString();

        /// <summary>The last stream request the server stand-in saw for a camera since connecting ("" if none).</summary>
        internal static string LastStreamRequest(Server server, string camera)
        {
            // The match is a substring of the raw query, so requests on any path count, for
            // example /video and /mobile.
            var request = ServerStandin.Instance.Requests.LastOrDefault(r => r.Query.Contains("channelid=" + Channel(server, camera)));
            return request == null ? "" : request.Path + "?" + request.Query;
        }

        /// <summary>Runs the UI queue until the condition holds (at most 5 s) and returns it.</summary>
        internal static bool WaitFor(Func<bool> condition)
        {
            // Checks up to 50 times, running the UI for 100 ms between checks; if the condition
            // already holds, the UI is not run at all.
            for (var i = 0; i < 50 && !condition(); i++)
                Looper.RunFor(100);
            // Checking once more means a condition that turns true during the last 100 ms still
            // counts.
            return condition();
        }

        /// <summary>The page the pager shows (laid out at its left edge).</summary>
        internal static VideoPlayerView CurrentPage(Activity activity)
        {
            Driver.Screen();
            // The page the pager shows is the one with Left at 0; Single throws if there is none,
            // or more than one.
            return ViewDump.Walk(activity.Window.DecorView).OfType<VideoPlayerView>().Single(p => p.Left == 0);
        }

        /// <summary>
        /// Each row pairs a camera with the start of the description its visible player view must
        /// have.
        /// </summary>
        [Theory]
        [InlineData("Entrance", "H264SurfaceView video 1280x720")]
        [InlineData("Lobby", "H264SurfaceView video 1920x1080")]
        [InlineData("Parking", "ImageView bitmap 1920x1080")]
        public async Task EachFormatPlaysFullscreenAtTheStreamsSize(string camera, string shown)
        {
            var server = await ConnectAsync();

            var activity = Open(server, camera);

            var page = CurrentPage(activity);
            Assert.Contains(ViewDump.Walk(page).Where(v => v.Visibility == ViewStates.Visible), v => ViewDump.Describe(v).StartsWith(shown));
            Assert.Equal(camera, activity.SupportActionBar.Title);
            Assert.StartsWith("/video", LastStreamRequest(server, camera));
            if (camera != "Parking")
                Assert.Equal(float.Parse(shown.Split(' ', 'x')[2]) / float.Parse(shown.Split(' ', 'x')[3]), page.ZoomableView.InitialWidth / page.ZoomableView.InitialHeight, 2);
        }

        /// <summary>
        /// A pinch by 2 zooms in, and a swipe while zoomed must keep the page. After zooming out by
        /// 0.3, the same swipe moves to Parking.
        /// </summary>
        [Fact]
        public async Task SwipingMovesToTheNextCameraAndPinchZoomBlocksIt()
        {
            var server = await ConnectAsync();
            var activity = Open(server, "Entrance");

            Driver.Pinch("fullscreen_pager", 2);
            Driver.Drag("fullscreen_pager", 900, 500, 100, 500);
            Assert.True(CurrentPage(activity).IsZoomingActive);
            Assert.Equal("Entrance", activity.SupportActionBar.Title);

            Driver.Pinch("fullscreen_pager", 0.3f);
            Driver.Drag("fullscreen_pager", 900, 500, 100, 500);
            Looper.RunFor(1500);
            Assert.False(CurrentPage(activity).IsZoomingActive);
            Assert.Equal("Parking", activity.SupportActionBar.Title);
            // The page reached by swiping must ask for its stream without sound turned on.
            Assert.DoesNotContain("sound=on", LastStreamRequest(server, "Parking"));
            Assert.Contains(ViewDump.Walk(CurrentPage(activity)), v => ViewDump.Describe(v).StartsWith("ImageView bitmap"));
        }

        [Fact]
        public async Task UnknownCameraShowsTheErrorAndOkClosesTheScreen()
        {
            await ConnectAsync();
            var intent = new Intent(Application.Context, typeof(FullscreenActivity));
            // A random Guid matches no camera, and no server id is given.
            intent.PutExtra(FullscreenActivity.CameraIdBundleKey, Guid.NewGuid().ToString());
            var activity = Phone.Open<FullscreenActivity>(intent);

            Assert.Contains(ViewDump.Walk(UiLog.TopDialog.Window.DecorView).OfType<TextView>(), t => t.Text == Strings.CameraNotFound);
            Driver.DialogButton("positive");
            // Confirming the error dialog must finish the activity.
            Assert.True(activity.IsFinishing);
        }

        [Fact]
        public async Task LowQualityAsksForTranscodedMjpegAtTheServersLowSize()
        {
            var server = await ConnectAsync();
            var activity = Open(server, "Entrance", 500);

            Driver.Menu("fullscreen_menu_stream");
            // Picks the radio button with the mobile stream text from the dialog that the stream
            // menu opens.
            Driver.Tap(ViewDump.Walk(UiLog.TopDialog.Window.DecorView).OfType<RadioButton>().Single(b => b.Text == Strings.MobileStream));
            Looper.RunFor(1500);

            Assert.StartsWith("/mobile", LastStreamRequest(server, "Entrance"));
            // Both the /mobile path and the 176x144 size must appear in the request, and the
            // frames shown must have that size.
            Assert.Contains("resolutionX=176&resolutionY=144", LastStreamRequest(server, "Entrance"));
            Assert.Equal(Strings.MobileStream, activity.SupportActionBar.Subtitle);
            Assert.Contains(ViewDump.Walk(CurrentPage(activity)), v => ViewDump.Describe(v).StartsWith("ImageView bitmap 176x144"));
        }

        [Fact]
        public async Task ScreenshotAsksForTheFrameWithoutThePasswordInTheQueryAndIsSaved()
        {
            Permissions.Granted.Add(Android.Manifest.Permission.WriteExternalStorage);
            var server = await ConnectAsync();
            Open(server, "Entrance", 500);
            // Counting toasts first means only toasts raised by this screenshot are examined.
            var toasts = UiLog.Toasts.Count;

            Driver.Tap("realtime_toolbar_screenshot");

            Assert.True(WaitFor(() => UiLog.Toasts.Skip(toasts).Contains(Strings.SaveToGallery)));
            var request = ServerStandin.Instance.Requests.Last(r => r.Params.TryGetValue("oneframeonly", out var one) && one == "true");
            // The frame request must authenticate as admin and succeed, without sending the
            // password as a query parameter.
            Assert.Equal(("admin", 200), (request.User, request.Status));
            Assert.False(request.Params.ContainsKey("password"));
        }

        [Fact]
        public async Task ScreenshotThatCannotBeWrittenIsNotReportedAsSaved()
        {
            Permissions.Granted.Add(Android.Manifest.Permission.WriteExternalStorage);
            var server = await ConnectAsync();
            Open(server, "Entrance", 500);
            // The path of the app's own folder under the public Pictures directory.
            var pictures = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), Strings.ApplicationName).AbsolutePath;
            if (System.IO.Directory.Exists(pictures))
                System.IO.Directory.Delete(pictures, true);
            // Only the parent is created, so the file below can be written in place of the folder.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(pictures));
            System.IO.File.WriteAllText(pictures, "");   // the pictures folder cannot be made: the file cannot be written
            var toasts = UiLog.Toasts.Count;
            var notifications = Standin.Notifications.Showing.Count;
            try
            {
                Driver.Tap("realtime_toolbar_screenshot");

                // Waits for the first new toast, then runs half a second more, so that any second
                // toast or notification also shows up.
                Assert.True(WaitFor(() => UiLog.Toasts.Count > toasts));
                Looper.RunFor(500);
                // Exactly one new toast must appear, the save-failure message, and no notification
                // may be added.
                Assert.Equal(new[] { Strings.UnableToSaveScreenshot }, UiLog.Toasts.Skip(toasts));
                Assert.Equal(notifications, Standin.Notifications.Showing.Count);
            }
            finally
            {
                // Removing the file lets later tests create the pictures folder again.
                System.IO.File.Delete(pictures);
            }
        }

        /// <summary>
        /// Each row pairs a camera with the private VideoPlayerController field of the player its
        /// stream format uses.
        /// </summary>
        [Theory]
        [InlineData("Entrance", "_h264PlayerController")]
        [InlineData("Parking", "_mjpegPlayerController")]
        public async Task PlayingAgainLeavesOneConnectionHandlerOfEachKind(string camera, string player)
        {
            // Every field read below is private and per instance.
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            var server = await ConnectAsync();
            var activity = Open(server, camera, 500);

            // Turning sound off and then on restarts playback twice on the current page.
            activity.OnToggleSoundCommand(false);
            Looper.RunFor(300);
            activity.OnToggleSoundCommand(true);
            Looper.RunFor(300);

            // The presenter's current index selects the page's controller from the activity's
            // list.
            var page = ((Presenters.FullscreenPresenter)typeof(FullscreenActivity).GetField("_presenter", Private).GetValue(activity)).CurrentCameraIndex;
            var controller = ((System.Collections.Generic.List<VideoPlayer.VideoPlayerController>)typeof(FullscreenActivity).GetField("_controllers", Private).GetValue(activity))[page];
            // NoConnectionChecker is declared on the PlayerController base, so it is read through
            // that type from the player instance.
            var checker = typeof(VideoPlayer.PlayerController).GetField("NoConnectionChecker", Private).GetValue(typeof(VideoPlayer.VideoPlayerController).GetField(player, Private).GetValue(controller));
            foreach (var handlers in new[] { "WaitingForConnection", "ConnectionLost" })
                Assert.Single(((Delegate)typeof(Models.NoConnectionChecker).GetField(handlers, Private).GetValue(checker)).GetInvocationList());
        }

        /// <summary>
        /// Builds a second presenter over the same activity, so the test can count video requests
        /// without the activity's own presenter interfering.
        /// </summary>
        [Fact]
        public async Task SwitchingToAnIndexWithNoCameraShowsTheErrorAndRequestsNoVideo()
        {
            var server = await ConnectAsync();
            var activity = Open(server, "Entrance", 500);
            var presenter = new Presenters.FullscreenPresenter(activity, new ServersRepository().GetMultipleServersConfig(), null, 0, DateTime.UtcNow);
            var requested = 0;
            presenter.VideoRequested += (sender, e) => requested++;

            // CamerasCount is one past the last valid index.
            presenter.OnSwitchCamera(presenter.CamerasCount);

            Assert.Equal(0, requested);
            Assert.Contains(ViewDump.Walk(UiLog.TopDialog.Window.DecorView).OfType<TextView>(), t => t.Text == Strings.CameraNotFound);
        }
    }
}
