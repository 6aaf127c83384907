/*
 * Drives the fullscreen camera screen with Driver taps and drags, then checks what the screen
 * shows and what reached the server, read from the server's request record. Most tests connect
 * through FullscreenTests and open the Entrance camera. Some start a SiteServer of their own so
 * the login or the user's rights can be set first. Request checks take the request count before
 * acting and look only at later requests of one path. Waits run the UI queue in 100 ms steps, and
 * every test ends with all activities closed, so the next one starts from an empty activity stack.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Brirarel.Controllers;
using Brirarel.Network;
using Brirarel.Storage;
using Manager;
using SkiaSharp;
using Standin;
using Standin.Server;
using Xunit;
using static Localization.CustomLocalization;

namespace Brirarel.Tests
{
    /// <summary>PTZ control, user scenarios and screenshots of the fullscreen screen (issue 10).</summary>
    public class PtzTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test first makes sure the shared app
        /// exists; only the first call creates it.
        /// </summary>
        public PtzTests() => Phone.Start();

        /// <summary>
        /// Runs after every test and closes its activities, so their screens and pending UI work do
        /// not carry into the next test.
        /// </summary>
        public void Dispose() => Phone.CloseAll();

        /// <summary>
        /// The Entrance camera's channel id from the server's configuration, as sent in the
        /// channelid parameter of PTZ and scenario requests.
        /// </summary>
        static Guid Entrance(Server server) => Guid.Parse(FullscreenTests.Channel(server, "Entrance"));

        /// <summary>
        /// Requests are read by position: passing the count taken before an action skips every
        /// older request, then only the given path is kept.
        /// </summary>
        static RequestRecord[] RequestsSince(int count, string path) =>
            ServerStandin.Instance.Requests.Skip(count).Where(r => r.Path == path).ToArray();

        /// <summary>Runs the UI queue until the condition holds (5 s at most).</summary>
        static bool WaitFor(Func<bool> condition)
        {
            // At most 50 rounds of 100 ms, about 5 s; the condition is checked again after the
            // loop, so a hold reached in the last round still counts.
            for (var i = 0; i < 50 && !condition(); i++)
                Looper.RunFor(100);
            return condition();
        }

        /// <summary>
        /// The top dialog's texts joined by " | ", which is why title checks use StartsWith with
        /// that separator.
        /// </summary>
        static string DialogTexts() => ViewDump.Texts(UiLog.TopDialog.Window.DecorView);

        static bool Shown(string id)
        {
            // Driver.Find throws ArgumentException when no view has the id, so a missing view
            // counts as not shown instead of failing the test.
            try { return Driver.Find(id).IsShown; } catch (ArgumentException) { return false; }
        }

        /// <summary>Fullscreen of the Entrance camera in PTZ mode, once its capabilities and presets have come.</summary>
        static async Task<Server> OpenPtzAsync()
        {
            var server = await FullscreenTests.ConnectAsync();
            FullscreenTests.Open(server, "Entrance", 1000);
            Driver.Tap("realtime_toolbar_ptz");
            // The three controls can appear at different moments, so all three are awaited
            // together; a failure here means PTZ mode did not come up within 5 s.
            Assert.True(WaitFor(() => Shown("ptz_joystick") && Shown("ptz_slider") && Shown("ptz_toolbar_presets")));
            return server;
        }

        [Fact]
        public async Task JoystickDragMovesTheCameraUntilReleased()
        {
            var server = await OpenPtzAsync();
            // Count taken before the drag, so only /ptz requests sent after it are checked.
            var before = ServerStandin.Instance.Requests.Count;
            var joystick = Driver.Find("ptz_joystick");
            Assert.False(Shown("realtime_toolbar_ptz"));

            // The drag starts at the joystick's centre and ends at the middle of its right edge.
            // That is a purely horizontal push, hence a positive pan speed and a zero tilt speed
            // below.
            Driver.Drag("ptz_joystick", joystick.Width / 2f, joystick.Height / 2f, joystick.Width, joystick.Height / 2f);

            // Stop is expected only after the drag is released, so waiting for it means the whole
            // move has been sent.
            Assert.True(WaitFor(() => RequestsSince(before, "/ptz").Any(r => r.Params["command"] == "stop")));
            var commands = RequestsSince(before, "/ptz").Select(r => r.Params).ToArray();
            Assert.Equal("startmove", commands[0]["command"]);
            Assert.True(int.Parse(commands[0]["panspeed"]) > 0);
            Assert.Equal("0", commands[0]["tiltspeed"]);
            Assert.Equal(Entrance(server).ToString(), commands[0]["channelid"]);
            Assert.Equal("stop", commands.Last()["command"]);
            // After stop, the server's PTZ state for the channel has a pan speed of zero again.
            Assert.Equal(0, ServerStandin.Instance.GetPtzState(Entrance(server)).PanSpeed);

            // Leaving PTZ mode brings back the realtime toolbar and hides the joystick.
            Driver.Tap("ptz_toolbar_realtime");
            Assert.True(Shown("realtime_toolbar_ptz"));
            Assert.False(Shown("ptz_joystick"));
        }

        [Fact]
        public async Task PresetsDialogSendsTheCameraToTheChosenPreset()
        {
            var server = await OpenPtzAsync();

            Driver.Tap("ptz_toolbar_presets");
            Assert.StartsWith(Strings.Presets + " | ", DialogTexts());
            // The view with this id lists the camera's presets in order, so item 1 is Parking.
            Assert.Equal("Gate | Parking", ViewDump.Texts(Driver.Find("0x102000a")));
            Driver.Item("0x102000a", 1);

            // The server sets the channel's pan to the chosen preset's value, 45 for this preset;
            // home brings it back to 0.
            Assert.True(WaitFor(() => ServerStandin.Instance.GetPtzState(Entrance(server)).Pan == 45));
            Driver.Tap("ptz_toolbar_home");
            Assert.True(WaitFor(() => ServerStandin.Instance.GetPtzState(Entrance(server)).Pan == 0));
        }

        [Fact]
        public async Task MoveToModeCentresTheCameraOnATappedPoint()
        {
            var server = await OpenPtzAsync();
            var before = ServerStandin.Instance.Requests.Count;
            var pager = Driver.Find("fullscreen_pager");

            // A drag that starts and ends on the same point acts as a tap; outside move-to mode it
            // must send no PTZ command.
            Driver.Drag("fullscreen_pager", pager.Width / 4f, pager.Height / 2f, pager.Width / 4f, pager.Height / 2f);
            Looper.RunFor(300);
            Assert.Empty(RequestsSince(before, "/ptz"));

            Driver.Tap("ptz_toolbar_moveto");
            // The same tap again, now after choosing move-to mode.
            Driver.Drag("fullscreen_pager", pager.Width / 4f, pager.Height / 2f, pager.Width / 4f, pager.Height / 2f);

            Assert.True(WaitFor(() => RequestsSince(before, "/ptz").Any()));
            var moveTo = RequestsSince(before, "/ptz").Single().Params;
            // The point is sent in a 1280×720 frame: a quarter across and halfway down gives x =
            // 1280 / 4 = 320 and y = 720 / 2 = 360.
            Assert.Equal(("moveto", "320", "360", "1280", "720"), (moveTo["command"], moveTo["x"], moveTo["y"], moveTo["width"], moveTo["height"]));
        }

        /// <summary>The client connections open to a server of the given address.</summary>
        static int OpenConnections(string url) =>
            System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                .Count(c => c.RemoteEndPoint.Port == new Uri(url).Port && c.State == System.Net.NetworkInformation.TcpState.Established);

        [Fact]
        public async Task AnsweredCommandsLeaveNoConnectionOpen()
        {
            await OpenPtzAsync();
            var before = ServerStandin.Instance.Requests.Count;
            // Established TCP connections to the server's port before the commands, counted over
            // the whole machine.
            var connections = OpenConnections(ServerStandin.Url);

            // Eight home commands, 200 ms apart.
            for (var i = 0; i < 8; i++)
            {
                Driver.Tap("ptz_toolbar_home");
                Looper.RunFor(200);
            }

            // Waits until all eight have had a 200 answer, then runs the queue another 500 ms
            // before counting again.
            Assert.True(WaitFor(() => RequestsSince(before, "/ptz").Count(r => r.Status == 200) == 8));
            Looper.RunFor(500);
            // At most one connection more than before: answered commands may share one open
            // connection, but each must not leave one behind.
            Assert.True(OpenConnections(ServerStandin.Url) <= connections + 1);
        }

        /// <summary>Fullscreen of the Entrance camera on a server stand-in of its own (the caller disposes it), stored as the only server.</summary>
        static async Task<(SiteServer Site, Server Server)> OpenOnOwnServerAsync(string login, string password, Action<Site> setup = null)
        {
            // Port 0 lets the system choose a free port; the address it ends up on is
            // site.BaseUrl.
            var site = SiteServer.Start("http://127.0.0.1:0");
            // setup changes the site before the configuration is loaded, so any added users
            // already exist when the app logs in.
            setup?.Invoke(site.CurrentSite());
            var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(site.BaseUrl, login, ServerStandin.Md5(password));
            var repository = new ServersRepository();
            // Clearing the repository before saving leaves this server as the only stored one.
            repository.DeleteAll();
            repository.Save(server);
            FullscreenTests.Open(server, "Entrance", 1000);
            return (site, server);
        }

        [Fact]
        public async Task PtzWorksForALoginWithQueryCharacters()
        {
            // The login holds & and +, which in a URL query would split a parameter or turn into a
            // space unless escaped.
            var (site, server) = await OpenOnOwnServerAsync("r&d+ops", "pw", s => s.Users.Add(new User { Login = "r&d+ops", Password = "pw", Rights = { new Right() } }));
            using (site)
            {
                Driver.Tap("realtime_toolbar_ptz");
                Assert.True(WaitFor(() => Shown("ptz_joystick") && Shown("ptz_toolbar_presets")));
                Driver.Tap("ptz_toolbar_presets");
                Driver.Item("0x102000a", 1);

                Assert.True(WaitFor(() => site.GetPtzState(Entrance(server)).Pan == 45));
                // Every /ptz request must have reached the server under the full login and been
                // answered with 200.
                Assert.All(site.Requests.Where(r => r.Path == "/ptz"), r => Assert.Equal(("r&d+ops", 200), (r.User, r.Status)));
            }
        }

        [Fact]
        public async Task PtzControlsComeOnceTheServerAnswersAfterARefusal()
        {
            var (site, _) = await OpenOnOwnServerAsync("admin", "admin123");
            using (site)
            {
                // The user object is changed in place on the running site, so its later answers
                // follow the flag without a restart.
                var admin = site.CurrentSite().Users.Single(u => u.Login == "admin");
                admin.CanPtz = false;

                Driver.Tap("realtime_toolbar_ptz");
                // With CanPtz off, PTZ requests are refused with 403.
                Assert.True(WaitFor(() => site.Requests.Any(r => r.Path == "/ptz" && r.Status == 403)));
                Looper.RunFor(10000);   // refused a while: the capabilities and presets are asked again every 2 s
                // The controls must stay hidden through the refusals.
                Assert.False(Shown("ptz_joystick"));

                // Once PTZ is allowed again, the next repeated request succeeds and the controls
                // must show within WaitFor's 5 s.
                admin.CanPtz = true;
                Assert.True(WaitFor(() => Shown("ptz_joystick") && Shown("ptz_toolbar_presets")));
            }
        }

        [Fact]
        public async Task UserScenarioRunsOnlyAfterConfirmation()
        {
            var server = await FullscreenTests.ConnectAsync();
            FullscreenTests.Open(server, "Entrance", 1000);
            var before = ServerStandin.Instance.Requests.Count;

            Driver.Tap("realtime_toolbar_scenarios");
            Looper.RunFor(100);
            // The server offers one scenario for this camera.
            Assert.Equal("Open gate", ViewDump.Texts(Driver.Find("scenariosView")));
            Driver.Item("scenariosView", 0);
            // Choosing it opens a warning dialog titled with the scenario's name; nothing is sent
            // while the dialog is open, even after 300 ms.
            Assert.StartsWith(string.Format(Strings.UserScenarioWarningDialogTitle, "Open gate") + " | ", DialogTexts());
            Looper.RunFor(300);
            Assert.Empty(RequestsSince(before, "/command"));

            // Only the dialog's positive button sends the command.
            Driver.DialogButton("positive");

            // One /command request follows, carrying the scenario's id and the camera's channel
            // and answered with 200; the started toast comes after it.
            Assert.True(WaitFor(() => RequestsSince(before, "/command").Any()));
            var run = RequestsSince(before, "/command").Single();
            Assert.Equal(("runuserscenario", "9b0c2d4e-1111-2222-3333-444455556666", Entrance(server).ToString(), 200),
                (run.Params["type"], run.Params["scenarioid"], run.Params["channelid"], run.Status));
            Assert.True(WaitFor(() => UiLog.Toasts.Contains(Strings.StartedScenario)));
        }

        /// <summary>
        /// The first row's camera offers neither control, the operator user gets neither on
        /// Entrance, and admin on Entrance gets both; so the camera and the user's rights must both
        /// allow a button.
        /// </summary>
        [Theory]
        [InlineData("admin", "admin123", "Lobby", false, false)]
        [InlineData("operator", "secret", "Entrance", false, false)]
        [InlineData("admin", "admin123", "Entrance", true, true)]
        public async Task PtzAndScenariosShowOnlyWhereTheCameraAndTheUsersRightsAllow(string login, string password, string camera, bool ptz, bool scenarios)
        {
            // Logs in as the given user directly instead of through ConnectAsync, and stores that
            // server as the only one.
            var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(ServerStandin.Url, login, ServerStandin.Md5(password));
            var repository = new ServersRepository();
            repository.DeleteAll();
            repository.Save(server);

            FullscreenTests.Open(server, camera, 1000);

            Assert.Equal(ptz, Shown("realtime_toolbar_ptz"));
            Assert.Equal(scenarios, Shown("realtime_toolbar_scenarios"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task ScreenshotAsksForStorageAccessThenSavesTheFrameAsJpeg(bool allow)
        {
            var server = await FullscreenTests.ConnectAsync();
            // Clearing the granted permissions makes the app ask for storage access again in each
            // run of the theory.
            Permissions.Granted.Clear();
            var folder = Path.Combine(Platform.DataDir, "external", "Pictures", Strings.ApplicationName);
            // The folder is removed first, so the single .jpg check below can only find this run's
            // file.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            var activity = FullscreenTests.Open(server, "Entrance", 1000);
            var before = ServerStandin.Instance.Requests.Count;
            var toasts = UiLog.Toasts.Count;

            Driver.Tap("realtime_toolbar_screenshot");
            // The dialog button answers the permission request.
            Driver.DialogButton(allow ? "positive" : "negative");

            if (!allow)
            {
                // Denied: a toast says so, and no frame is requested.
                Assert.True(WaitFor(() => UiLog.Toasts.Skip(toasts).Contains(Strings.StoragePermissionDenied)));
                Assert.Empty(RequestsSince(before, "/mobile"));
                return;
            }
            // Allowed: exactly one JPEG appears in the app's Pictures folder, and a toast reports
            // the save.
            Assert.True(WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder, "*.jpg").Length == 1 && UiLog.Toasts.Skip(toasts).Contains(Strings.SaveToGallery)));
            var request = RequestsSince(before, "/mobile").Single().Params;
            // The frame comes from one /mobile request asking for a single frame; its resolution
            // parameters must match the saved image's size.
            Assert.Equal("true", request["oneframeonly"]);
            var file = Directory.GetFiles(folder).Single();
            // The file name begins with the camera's name and a space.
            Assert.StartsWith("Entrance ", Path.GetFileName(file));
            using (var bitmap = SKBitmap.Decode(file))
                Assert.Equal((request["resolutionx"], request["resolutiony"]), (bitmap.Width.ToString(), bitmap.Height.ToString()));
            // A notification is also posted whose description is the saved message and the
            // open-screenshot hint, joined by ": ".
            Assert.Contains(Standin.Notifications.Showing, n => Standin.Notifications.Describe(n.Notification) == Strings.SaveToGallery + ": " + Strings.ClickToOpenScreenshot);
        }
    }
}
