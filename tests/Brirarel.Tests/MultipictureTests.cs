/*
 * Tests the live grid, the scrollable camera list and the views side panel inside MainActivity.
 * SaveServer builds views from channel indexes into server.ActiveChannels and stores the first
 * view as last shown, so OpenMain lands on it. Views<T> walks the top activity's view tree, and
 * StoredView reads a view back from storage to check what was saved. The reconnection test runs
 * its own SiteServer on a free port and restarts it on that same port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Controllers;
using Brirarel.Fragments;
using Brirarel.Network;
using Brirarel.Storage;
using Brirarel.Util;
using Brirarel.Views.Multipicture;
using Manager;
using Standin;
using Xunit;

namespace Brirarel.Tests
{
    /// <summary>The live grid, the scrollable list of cameras and the views side panel, in MainActivity.</summary>
    public class MultipictureTests : IDisposable
    {
        public MultipictureTests() => Phone.Start();

        public void Dispose() => Phone.CloseAll();

        /// <summary>Stores the stand-in's server (main) with the given views of its channels (by index), the first one last shown.</summary>
        static async Task<Server> SaveServer(params (Greed Grid, int[] Channels)[] views)
        {
            // Loads the configuration as admin, with the password given as MD5.
            var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("admin123"));
            server.ServerName = "grid-" + Guid.NewGuid().ToString("N");
            server.Views = views.Select(v => new UserView
            {
                Id = Guid.NewGuid(), Name = v.Grid + "-" + server.ServerName, GreedView = v.Grid,
                Dict = v.Channels.Select((c, i) => (c, i)).Where(p => p.c >= 0).ToDictionary(p => p.i, p => server.ActiveChannels[p.c].Id),
            }).ToList();
            new ServersRepository(false).Save(server);
            ApplicationManager.ConfigStorage.SaveLastShownGridId(server.Views[0].Id);
            return server;
        }

        /// <summary>
        /// Reads from the top activity, so it also works after another screen has opened.
        /// </summary>
        static List<T> Views<T>() => ViewDump.Walk(ActivityStack.Top.Window.DecorView).OfType<T>().ToList();

        static UserView StoredView(Guid id) => new ServersRepository(false).GetAll().SelectMany(s => s.Views).First(v => v.Id == id);

        /// <summary>
        /// GetX and GetY are the cell's position in its parent, so the centre is in the layout's
        /// coordinates, which Drag uses.
        /// </summary>
        static (float X, float Y) Center(View cell) => (cell.GetX() + cell.Width / 2f, cell.GetY() + cell.Height / 2f);

        [Fact]
        public async Task GridShowsTheLiveFramesOfItsCamerasInItsCells()
        {
            // A four-cell grid with channels 0 and 1 in the first two cells and two empty cells.
            var server = await SaveServer((Greed.Four, new[] { 0, 1 }));

            Phone.OpenMain(server, 3000);
            var cells = Views<MultipictureCell>();
            // Waits up to five seconds until each of the first two cells has received at least two
            // bitmaps, that is, a live sequence and not a single frame.
            for (int i = 0; i < 50 && !cells.Take(2).All(c => c.Frame.BitmapsSet >= 2); i++) Looper.RunFor(100);

            Assert.Equal(new[] { "Entrance", "Parking", "Camera not selected", "Camera not selected" }, cells.Select(c => c.Title.Text));
            Assert.All(cells.Take(2), c => Assert.True(c.Frame.ImageBitmap?.Width > 0 && c.Frame.BitmapsSet >= 2));
            Assert.All(cells.Skip(2), c => Assert.Null(c.Frame.ImageBitmap));
            var streams = ServerStandin.Instance.Requests.Where(r => r.Path == "/video" && r.Params["channelid"] == server.ActiveChannels[1].Id.ToString()).ToList();
            // A grid cell must ask channel 1 for the Alternative stream at the fps set in
            // preferences, with fullscreen off.
            Assert.Contains(streams, r => r.Params.GetValueOrDefault("streamtype") == "Alternative" && r.Params.GetValueOrDefault("fps") == PreferencesHelper.GetMultipictureFps(Android.App.Application.Context).ToString() && r.Params.GetValueOrDefault("fullscreen") == "off");
        }

        /// <summary>
        /// The second login contains &amp; and +, which have a meaning inside a query string, so it
        /// checks that the credentials reach the server intact.
        /// </summary>
        [Theory]
        [InlineData("admin", "admin123")]
        [InlineData("r&d+ops", "pw")]
        public async Task GridCellReconnectsEachTimeItsServerComesBack(string login, string password)
        {
            // Every started SiteServer is a new instance, so the extra user is added again on each
            // start.
            Standin.Server.SiteServer Start(string url)
            {
                var started = Standin.Server.SiteServer.Start(url);
                started.CurrentSite().Users.Add(new Standin.Server.User { Login = "r&d+ops", Password = "pw", Rights = { new Standin.Server.Right() } });
                return started;
            }

            // Port 0 lets the system choose a free port; restarts reuse that port, read back from
            // BaseUrl.
            var site = Start("http://127.0.0.1:0");
            try
            {
                var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(site.BaseUrl, login, ServerStandin.Md5(password));
                server.ServerName = "grid-" + Guid.NewGuid().ToString("N");
                server.Views = new List<UserView> { new UserView { Id = Guid.NewGuid(), Name = "One-" + server.ServerName, GreedView = Greed.One, Dict = new Dictionary<int, Guid> { [0] = server.ActiveChannels[0].Id } } };
                new ServersRepository(false).Save(server);
                ApplicationManager.ConfigStorage.SaveLastShownGridId(server.Views[0].Id);
                Phone.OpenMain(server, 3000);
                var cell = Views<MultipictureCell>().Single();

                for (var restart = 0; restart < 3; restart++)
                {
                    var port = new Uri(site.BaseUrl).Port;
                    // Disposing and starting on the same port breaks the cell's connection, and
                    // the address stays valid for reconnecting.
                    site.Dispose();
                    site = Start("http://127.0.0.1:" + port);
                    var shown = cell.Frame.BitmapsSet;
                    // Waits up to eight seconds for three frames newer than those counted before
                    // the restart.
                    for (int i = 0; i < 80 && cell.Frame.BitmapsSet < shown + 3; i++) Looper.RunFor(100);

                    // The restarted instance's own log must contain a video request made with this
                    // login.
                    Assert.Contains(site.Requests, r => r.Path == "/video" && r.User == login);
                    Assert.True(cell.Frame.BitmapsSet >= shown + 3);
                }
            }
            finally
            {
                site.Dispose();
            }
        }

        [Fact]
        public async Task DraggingACellOntoAnotherSwapsTheirCamerasAndSavesTheView()
        {
            var server = await SaveServer((Greed.Four, new[] { 0, 1 }));
            var (entrance, parking) = (server.ActiveChannels[0].Id, server.ActiveChannels[1].Id);
            Phone.OpenMain(server, 3000);
            var cells = Views<MultipictureCell>();

            var (x0, y0) = Center(cells[0]);
            var (x1, y1) = Center(cells[1]);
            var (x3, y3) = Center(cells[3]);
            // Dropping cell 0 on cell 1 swaps Entrance and Parking in the stored view.
            Driver.Drag("multipictureLayout", x0, y0, x1, y1);
            Looper.RunFor(300);
            Assert.Equal(new Dictionary<int, Guid> { [0] = parking, [1] = entrance }, StoredView(server.Views[0].Id).Dict);

            // Cell 1 now holds Entrance; dropping it on empty cell 3 moves it, so key 1 disappears
            // from the stored map.
            Driver.Drag("multipictureLayout", x1, y1, x3, y3);
            Looper.RunFor(300);
            Assert.Equal(new Dictionary<int, Guid> { [0] = parking, [3] = entrance }, StoredView(server.Views[0].Id).Dict);
            Assert.Equal(new[] { "Parking", "Camera not selected", "Camera not selected", "Entrance" }, Views<MultipictureCell>().Select(c => c.Title.Text));
        }

        [Fact]
        public async Task CellMenuHidesACameraAndChoosesAnotherFromTheCameraTree()
        {
            // A one-cell grid holding channel 1, Parking.
            var server = await SaveServer((Greed.One, new[] { 1 }));
            Phone.OpenMain(server, 3000);

            Driver.LongTap("multipictureLayout");
            Driver.Menu(Localization.CustomLocalization.Strings.HideCamera);
            Looper.RunFor(300);
            // Hiding the camera removes the cell's entry, so the stored map becomes empty.
            Assert.Empty(StoredView(server.Views[0].Id).Dict);
            Assert.Equal(Localization.CustomLocalization.Strings.CameraNotSelected, Views<MultipictureCell>().Single().Title.Text);

            Driver.Tap("multipictureLayout");
            Driver.Menu(Localization.CustomLocalization.Strings.ChooseCamera);
            Looper.RunFor(1000);
            Assert.IsType<AddViewTreeActivity>(ActivityStack.Top);
            var entrance = Views<TextView>().First(t => t.Text == "Entrance");
            // Taps the list item that contains the Entrance label, which picks that camera for the
            // cell and returns to MainActivity.
            Driver.Tap(((RecyclerView)Driver.Find("tree_nodes")).FindContainingItemView(entrance));
            Looper.RunFor(2000);

            Assert.IsType<MainActivity>(ActivityStack.Top);
            Assert.Equal(new Dictionary<int, Guid> { [0] = server.ActiveChannels[0].Id }, StoredView(server.Views[0].Id).Dict);
            Assert.Equal("Entrance", Views<MultipictureCell>().Single().Title.Text);
        }

        [Fact]
        public async Task ListViewLoadsOneFramePerVisibleCell()
        {
            // Thirty cells cycling through channels 0, 1 and 2.
            var channels = Enumerable.Range(0, 30).Select(i => i % 3).ToArray();
            var server = await SaveServer((Greed.List, channels));
            int before = ServerStandin.Instance.Requests.Count;

            Phone.OpenMain(server, 3000);
            Looper.RunFor(500);

            var list = (RecyclerView)Driver.Find("cameras_recyclerView");
            var layout = (LinearLayoutManager)list.GetLayoutManager();
            int first = layout.FindFirstVisibleItemPosition(), last = layout.FindLastVisibleItemPosition();
            // The list must show more than one row but not all of them, so the check below covers
            // only the visible rows.
            Assert.True(first == 0 && last > 0 && last < channels.Length - 1);
            var images = Enumerable.Range(0, channels.Length).Select(i => list.FindViewHolderForLayoutPosition(i).ItemView.FindViewById<ImageView>(Resource.Id.cameraImage)).ToList();
            Assert.All(images.Take(last + 1), i => Assert.NotNull(i.ImageBitmap));
            var frames = ServerStandin.Instance.Requests.Skip(before).Where(r => r.Path == "/mobile" && r.Params.GetValueOrDefault("oneframeonly") == "true").ToList();
            // There must be at least one single-frame /mobile request per visible row.
            Assert.True(frames.Count >= last + 1);
            // Each frame is requested at the size of the first image view, and the sizes are
            // compared as tuple strings.
            Assert.All(frames, r => Assert.Equal((images[0].Width, images[0].Height).ToString(), (int.Parse(r.Params["resolutionx"]), int.Parse(r.Params["resolutiony"])).ToString()));
        }

        [Fact]
        public async Task SidePanelSwitchesBetweenTheGridAndTheListViews()
        {
            // Three views: Four with Entrance, Two with Parking and Lobby, and List with Lobby,
            // Parking, Entrance.
            var server = await SaveServer((Greed.Four, new[] { 0 }), (Greed.Two, new[] { 1, 2 }), (Greed.List, new[] { 2, 1, 0 }));
            var main = Phone.OpenMain(server, 3000);

            Driver.Menu("navigation_camerasList");
            // Item 1 is the Two view; choosing it also makes it the last shown view in storage.
            Driver.Item("gridsSelectionList", 1);
            Looper.RunFor(500);
            Assert.Equal(new[] { "Parking", "Lobby" }, Views<MultipictureCell>().Select(c => c.Title.Text));
            Assert.Equal(server.Views[1].Id, ApplicationManager.ConfigStorage.GetLastShownGridId());

            // The List view replaces the grid with the scrollable list fragment, which shows the
            // names in its stored order.
            Driver.Item("gridsSelectionList", 2);
            Looper.RunFor(1000);
            Assert.IsType<ScrollableMultipictureFragment>(main.SupportFragmentManager.Fragments.Last());
            Assert.Equal(new[] { "Lobby", "Parking", "Entrance" }, Views<TextView>().Where(t => t.Id == Resource.Id.camera_name).Select(t => t.Text));

            // Choosing item 0 from the grids list returns to the Four grid, and the action bar
            // then shows its name.
            Driver.Item("grids_list", 0);
            Looper.RunFor(1000);
            Assert.IsType<MultipictureFragment>(main.SupportFragmentManager.Fragments.Last());
            Assert.Equal(server.Views[0].Name, main.SupportActionBar.Title);
        }
    }
}
