/*
 * Tests the app's start and MainActivity's drawer shell against ServerStandin. SaveServer loads
 * the server configuration, gives it a unique name, a chosen password and the given views, stores
 * it, and records its first view as last shown; Phone.OpenMain then starts the shell on it. Tests
 * check the logged requests, the fragment in the main container, the activity at the top of
 * ActivityStack with its transition extra, and what storage keeps. The class has no Dispose, so
 * tests that open screens call Phone.CloseAll themselves at their end.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Widget;
using Brirarel.Controllers;
using Brirarel.Fragments;
using Brirarel.Network;
using Brirarel.Storage;
using Manager;
using Standin;
using Xunit;
using static Localization.CustomLocalization;

namespace Brirarel.Tests
{
    /// <summary>The start and the main shell: MainActivity with its drawer, connected to the server stand-in.</summary>
    public class MainActivityTests
    {
        /// <summary>
        /// Restarts the phone before each test.
        /// </summary>
        public MainActivityTests() { Phone.Start(); }

        /// <summary>A server of the stand-in stored as the main one, with one view of each type given; the first is the last shown.</summary>
        static async Task<Server> SaveServer(string password, params Greed[] grids)
        {
            var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("admin123"));
            // A fresh Guid in "N" form, 32 hex digits, gives every stored server its own name.
            server.ServerName = "main-" + Guid.NewGuid().ToString("N");
            // Storing the MD5 of a chosen password lets a test make the connection fail by passing
            // a wrong one.
            server.Password = ServerStandin.Md5(password);
            server.Views.Clear();
            // With no grids given, DefaultIfEmpty supplies a single Four view.
            foreach (var grid in grids.DefaultIfEmpty(Greed.Four))
                server.Views.Add(new UserView { Id = Guid.NewGuid(), Name = grid.ToString(), GreedView = grid });
            new ServersRepository(false).Save(server);
            ApplicationManager.ConfigStorage.SaveLastShownGridId(server.Views[0].Id);
            return server;
        }

        /// <summary>
        /// Returned as object, so Assert.IsType can check the exact fragment class.
        /// </summary>
        static object Section(MainActivity main) => main.SupportFragmentManager.FindFragmentById(Resource.Id.main_fragment_container);

        [Fact]
        public async Task ConnectsAndSwitchesSectionsThroughTheDrawer()
        {
            var server = await SaveServer("admin123");
            ServerStandin.Instance.ClearRequests();
            var main = Phone.OpenMain(server);

            Assert.Contains(ServerStandin.Instance.Requests, r => r.Path == "/configex" && r.User == "admin");
            Assert.IsType<MultipictureFragment>(Section(main));
            var connected = (Server)new ServersRepository(false).GetMultipleServersConfig().MainServer;
            // FindServ of the server the shell connected to must match the one saved.
            Assert.Equal(server.FindServ, connected.FindServ);
            Assert.Equal(connected.ServerName, ((TextView)Driver.Find("navigation_header_server_name")).Text);

            Driver.Menu("home");
            // 3 is the value of Android's Gravity.LEFT, so this checks the drawer on the left
            // edge.
            Assert.True(main.FindViewById<Android.Support.V4.Widget.DrawerLayout>(Resource.Id.main_drawer_layout).IsDrawerOpen(3));
            Driver.Tap("nav_views");
            Assert.IsType<ViewsFragment>(Section(main));
            Driver.Tap("nav_settings");
            Assert.IsType<SettingsFragment>(Section(main));
            Driver.Tap("nav_log");
            Assert.IsType<PushLogFragment>(Section(main));
            Driver.Tap("nav_view");
            Assert.IsType<MultipictureFragment>(Section(main));

            // Tapping the header switches the drawer to the server list; the sections are then
            // gone, so Find throws ArgumentException for nav_views.
            Driver.Tap("navigation_header");
            Assert.Equal(connected.ServerName, ((TextView)Driver.Find("nav_server")).Text);
            Assert.Throws<ArgumentException>(() => Driver.Find("nav_views"));

            Driver.Tap("navigation_header");
            Driver.Tap("nav_logout");
            Looper.RunFor(300);
            Assert.IsType<ServersActivity>(ActivityStack.Top);
            Assert.Equal("WasOpenedFromNavigationScreen", ActivityStack.Top.Intent.GetStringExtra(ServersActivity.TransitionTypeExtraKey));
            Phone.CloseAll();
        }

        [Fact]
        public void LaunchWithoutServerOpensTheServersScreen()
        {
            // Opened with no server in the intent, MainActivity must finish and hand over to the
            // servers screen.
            var main = Phone.Open<MainActivity>();

            Assert.True(main.IsFinishing);
            Assert.IsType<ServersActivity>(ActivityStack.Top);
            Assert.Equal("WasOpenedAfterApplicationLaunch", ActivityStack.Top.Intent.GetStringExtra(ServersActivity.TransitionTypeExtraKey));
            Phone.CloseAll();
        }

        [Fact]
        public async Task FailedConnectionShowsTheErrorAndGoesBackToTheServersScreen()
        {
            // The stored hash does not match admin123, so connecting fails and an error dialog is
            // shown.
            var server = await SaveServer("wrong");
            var main = Phone.OpenMain(server);

            Assert.NotNull(UiLog.TopDialog);
            Driver.DialogButton("positive");
            Looper.RunFor(300);
            Assert.IsType<ServersActivity>(ActivityStack.Top);
            Assert.Equal("WasOpenedDueToEmptyActivityStack", ActivityStack.Top.Intent.GetStringExtra(ServersActivity.TransitionTypeExtraKey));
            // The stored server stays for the next try.
            Assert.Contains(SerializationUtil.ReadServers(), s => s.FindServ == server.FindServ);
            Phone.CloseAll();
        }

        [Fact]
        public async Task ServerViewsStayWhenTheProfilesRequestFails()
        {
            var server = await SaveServer("admin123");
            server.Views[0].IsServerView = true;
            // Port 1 on the local host takes no connections, so the profiles request fails.
            server.Address = "http://127.0.0.1:1";
            var repository = new ServersRepository(false);
            repository.Save(server);

            await new AndroidServerViewsProvider(new AndroidHttpClient(), ApplicationManager.Log, repository.GetMultipleServersConfig(), repository).LoadProfilesAsync();

            // The server-view flag set before the failure must still be in storage afterwards.
            Assert.True(SerializationUtil.ReadServers().First(s => s.FindServ == server.FindServ).Views[0].IsServerView);
        }

        [Fact]
        public async Task ViewsListReordersByDragAndDeletesAView()
        {
            // The stored order is Four, One, Two.
            var server = await SaveServer("admin123", Greed.Four, Greed.One, Greed.Two);
            Phone.OpenMain(server);
            Driver.Menu("home");
            Driver.Tap("nav_views");
            Looper.RunFor(500);
            var list = (Android.Support.V7.Widget.RecyclerView)Driver.Find("fragment_views_grids_view");
            Android.Views.View first = list.GetChildAt(0), third = list.GetChildAt(2);

            // Dropping the first row onto the third moves Four to the end, giving One, Two, Four.
            Driver.Drag("fragment_views_grids_view", 10, first.Top + 1, 10, third.Top + 1);

            // Reads storage again on each call, so each assertion sees what was saved at that
            // moment.
            string[] Stored() => new ServersRepository(false).GetAll().First(s => s.FindServ == server.FindServ).Views.Select(v => v.Name).ToArray();
            Assert.Equal(new[] { "One", "Two", "Four" }, Stored().Take(3));
            // After the reorder the first row holds One, so deleting from its menu must remove One
            // from storage.
            Driver.Tap("popupMenuBtn");
            Driver.Menu(Strings.MenuDeleteTitle);
            Driver.DialogButton("positive");
            Assert.DoesNotContain("One", Stored());
            Phone.CloseAll();
        }
    }
}
