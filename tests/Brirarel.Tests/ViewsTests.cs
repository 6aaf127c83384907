/*
 * Tests views end to end: creating and editing them through the layout picker and the camera tree,
 * importing and refreshing server views, and the scrollable list layout. Connect starts the phone,
 * loads the ServerStandin configuration, replaces its views with the ones given and saves it as
 * the only stored configuration, so StoredViews reads back just those views. The three channel
 * Guids are the camera ids in that configuration, which the asserts on names and dictionaries rely
 * on. ConnectListViews stores two list views and makes the first the last shown, so MainActivity
 * opens on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using Brirarel.Controllers;
using Brirarel.Fragments;
using Brirarel.Network;
using Brirarel.Storage;
using Core.Helpers.Helpers;
using Core.Helpers.Servers;
using Manager;
using Standin;
using Xunit;

namespace Brirarel.Tests
{
    /// <summary>Views: creating one through the layouts and the camera tree, the tree's search and capacity, server views.</summary>
    public class ViewsTests : IDisposable
    {
        static readonly Guid Entrance = Guid.Parse("0e6a1d1c-6f1b-4c55-8a2e-1d3c5b7a9f01");
        static readonly Guid Parking = Guid.Parse("0e6a1d1c-6f1b-4c55-8a2e-1d3c5b7a9f02");
        static readonly Guid Lobby = Guid.Parse("0e6a1d1c-6f1b-4c55-8a2e-1d3c5b7a9f03");
        /// <summary>
        /// Id of the server's first shared view, used to tell an imported copy from the original.
        /// </summary>
        static readonly Guid ServerView1 = Guid.Parse("d3b07384-d9a0-4c9b-8c3b-3b5e1f2a0001");

        public void Dispose()
        {
            while (UiLog.TopDialog != null) UiLog.TopDialog.Dismiss();
            Phone.CloseAll();
        }

        /// <summary>The connected server as the app keeps it after connecting: the only stored configuration.</summary>
        static async Task<Server> Connect(params UserView[] views)
        {
            Phone.Start();
            var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("admin123"));
            // The configuration's own views are replaced, so each test sees only the views it
            // passes; passing none leaves an empty list.
            server.Views = views.ToList();
            // Saved as a multiple-servers configuration with no further servers.
            new ServersRepository(false).SaveMultipleServersConfig(new MultipleServersConfig(server, new List<IServer>()));
            return server;
        }

        static List<UserView> StoredViews() => new ViewsRepository(Guid.Empty, new ServersRepository(false)).GetAll();

        static Intent NewViewIntent(Server server, Guid viewId)
        {
            var intent = new Intent();
            // The view id Guid.Empty opens the screens for a new view, and an existing id edits
            // that view, as the tests below use them.
            intent.PutExtra(GridSelectionActivity.ConnectedServerExtraKey, server.FindServ.ToString());
            intent.PutExtra(GridSelectionActivity.EdittingViewGuidExtraKey, viewId.ToString());
            return intent;
        }

        static void SaveAs(string name)
        {
            // Saving asks for a name in a dialog, which is typed and confirmed.
            Driver.Menu("tree_menu_save");
            Driver.Type("editText", name);
            Driver.DialogButton("positive");
            Looper.RunFor(100);
        }

        [Fact]
        public async Task ANewViewGetsItsLayoutAndTheCamerasPickedInTheTree()
        {
            var server = await Connect();
            Phone.Open<GridSelectionActivity>(NewViewIntent(server, Guid.Empty));

            // Grid item 2 is the Four layout, per the stored GreedView, and choosing it opens the
            // tree.
            Driver.Item("grid_selection_grids", 2);
            Looper.RunFor(100);
            Assert.IsType<AddViewTreeActivity>(ActivityStack.Top);
            Driver.Item("tree_nodes", 0);
            Driver.Item("tree_nodes", 1);
            // Three nodes are tapped, yet the stored view holds two cameras: Parking in cell 0 and
            // Entrance in cell 1.
            Driver.Item("tree_nodes", 3);
            SaveAs("Two cameras");

            var view = Assert.Single(StoredViews());
            Assert.Equal("Two cameras", view.Name);
            Assert.Equal(Greed.Four, view.GreedView);
            Assert.Equal(new Dictionary<int, Guid> { [0] = Parking, [1] = Entrance }, view.Dict);
            // After saving, every activity is closed.
            Assert.Empty(ActivityStack.Activities);
        }

        [Fact]
        public async Task SearchingTheTreeByNameRevealsAndPicksTheCamera()
        {
            // The edited view starts as a Two layout with Entrance in cell 0, so the picked camera
            // fills cell 1.
            var server = await Connect(new UserView { Id = Guid.NewGuid(), Name = "Edited", GreedView = Greed.Two, Dict = { [0] = Entrance } });
            var intent = NewViewIntent(server, server.Views[0].Id);
            // The layout type is passed as its enum name in text.
            intent.PutExtra(GridSelectionActivity.GridTypeExtraKey, Greed.Two.ToString());
            Phone.Open<AddViewTreeActivity>(intent);

            Driver.Menu("tree_menu_search");
            // The query "LOB" finds Lobby, so the search does not depend on letter case.
            Driver.Type("tree_menu_search", "LOB");
            Looper.RunFor(300);
            Assert.Contains("Search \"LOB\": Lobby", Driver.Screen());
            Driver.Item("tree_menu_search", 0);
            Assert.Contains("#channelNameTextView \"Lobby\"", Driver.Screen());
            SaveAs("Edited");

            // Entrance stays, and Lobby is added after it.
            Assert.Equal(new[] { Entrance, Lobby }, Assert.Single(StoredViews()).Dict.Values);
        }

        [Fact]
        public async Task TheTreeKeepsTheLayoutsCapacityAndSavesNoViewWithoutCamerasNorAServerView()
        {
            var server = await Connect();
            var intent = NewViewIntent(server, Guid.Empty);
            intent.PutExtra(GridSelectionActivity.GridTypeExtraKey, Greed.One.ToString());
            Phone.Open<AddViewTreeActivity>(intent);

            Driver.Menu("tree_menu_save");
            // Saving with no camera picked shows NoneCameraAddedDialog instead of saving.
            Assert.Contains("Dialog NoneCameraAddedDialog", Driver.Screen());
            Driver.DialogButton("positive");
            Driver.Item("tree_nodes", 0);
            Driver.Item("tree_nodes", 1);
            Driver.Item("tree_nodes", 2);
            // With a One layout only one camera fits, and a further pick shows the maximum toast.
            Assert.Contains("Toast: Maximum number of cameras already selected", Driver.Screen());
            SaveAs("One");

            // The one stored camera is Parking.
            Assert.Equal(new[] { Parking }, Assert.Single(StoredViews()).Dict.Values);

            var shared = new UserView { Id = Guid.NewGuid(), Name = "Shared", GreedView = Greed.Two, IsServerView = true };
            Phone.Open<AddViewTreeActivity>(NewViewIntent(await Connect(shared), shared.Id));
            // A server view opens with no save menu item, so it cannot be saved from the tree.
            Assert.DoesNotContain("tree_menu_save", Driver.Screen());
        }

        [Fact]
        public async Task ImportingASharedViewAddsAnEditableCopy()
        {
            await Connect();
            Phone.Open<ProfilesImportActivity>(null, 1000);

            Assert.Contains("Server view 1", Driver.Screen());
            // Ticks the checkbox of the first row before importing.
            Driver.Tap(((Android.Support.V7.Widget.RecyclerView)Driver.Find("profiles_import_list")).FindViewHolderForLayoutPosition(0).ItemView.FindViewById(Resource.Id.profile_checkbox));
            Driver.Tap("profiles_import_button");

            var view = Assert.Single(StoredViews());
            Assert.Equal(("Server view 1", Greed.Four, false), (view.Name, view.GreedView, view.IsServerView));
            // The copy gets a new id and IsServerView false, so it is editable, while its name,
            // layout and cameras match the server view.
            Assert.NotEqual(ServerView1, view.Id);
            Assert.Equal(new[] { Entrance, Parking, Lobby }, view.Dict.Values);
        }

        [Fact]
        public async Task ServerViewsComeReadOnlyAndOnesTheServerDroppedBecomeEditable()
        {
            var dropped = new UserView { Id = Guid.NewGuid(), Name = "Dropped", IsServerView = true };
            // Two stored server views: one the server no longer lists, and one with an old name
            // under ServerView1's id.
            await Connect(dropped, new UserView { Id = ServerView1, Name = "Old name", GreedView = Greed.Four, IsServerView = true });
            var repository = new ServersRepository(false);

            // Fetches the server views and merges them into the stored configuration.
            await new AndroidServerViewsProvider(new AndroidHttpClient(), Manager.ApplicationManager.Log, repository.GetMultipleServersConfig(), repository).LoadProfilesAsync();

            var views = StoredViews();
            // The view the server dropped is kept but becomes an ordinary view.
            Assert.False(views.Single(v => v.Id == dropped.Id).IsServerView);
            // ServerView1 takes the server's name and stays a server view, while Server view 2
            // arrives new with Parking.
            Assert.Equal(("Server view 1", true), views.Where(v => v.Id == ServerView1).Select(v => (v.Name, v.IsServerView)).Single());
            Assert.Equal(new[] { Parking }, views.Single(v => v.Name == "Server view 2").Dict.Values);
        }

        /// <summary>The camera names of the list view's cells, in order.</summary>
        static List<string> ListCells() => ViewDump.Walk(ActivityStack.Top.Window.DecorView).OfType<TextView>().Where(t => t.Id == Resource.Id.camera_name).Select(t => t.Text).ToList();

        static async Task<(Server Server, UserView First, UserView Second)> ConnectListViews(Dictionary<int, Guid> first, Dictionary<int, Guid> second)
        {
            var views = (new UserView { Id = Guid.NewGuid(), Name = "First list", GreedView = Greed.List, Dict = first },
                         new UserView { Id = Guid.NewGuid(), Name = "Second list", GreedView = Greed.List, Dict = second });
            var server = await Connect(views.Item1, views.Item2);
            Manager.ApplicationManager.ConfigStorage.SaveLastShownGridId(views.Item1.Id);
            return (server, views.Item1, views.Item2);
        }

        [Fact]
        public async Task TheListShowsTheListViewChosenInItsPanelAndOpensOnAViewNoLongerStored()
        {
            var (server, _, second) = await ConnectListViews(new Dictionary<int, Guid> { [0] = Entrance }, new Dictionary<int, Guid> { [0] = Parking, [1] = Lobby });
            var main = Phone.OpenMain(server, 3000);
            Assert.Equal(new[] { "Entrance" }, ListCells());

            // Item 1 of the grids panel switches the list to the second list view.
            Driver.Item("grids_list", 1);
            Looper.RunFor(1000);
            Assert.Equal(new[] { "Parking", "Lobby" }, ListCells());
            Assert.Equal(second.Name, main.SupportActionBar.Title);

            // As Android makes the list anew from its arguments after the view was deleted.
            var arguments = new Bundle();
            arguments.PutString(ScrollableMultipictureFragment.ConnectedServerBundleKey, server.FindServ.ToString());
            // The arguments name the connected server and a view id stored nowhere.
            arguments.PutString(ScrollableMultipictureFragment.CurrentViewIdBundleKey, Guid.NewGuid().ToString());
            Looper.Run(() => main.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.main_fragment_container, new ScrollableMultipictureFragment { Arguments = arguments }).Commit());
            Looper.RunFor(1000);
            Assert.IsType<ScrollableMultipictureFragment>(main.SupportFragmentManager.Fragments.Last());
            // With its view missing, the list shows a stored list view, here the one with
            // Entrance.
            Assert.Equal(new[] { "Entrance" }, ListCells());
        }

        [Fact]
        public async Task ACameraChosenForAListCellReplacesThatCellsCamera()
        {
            // The first list has no cell 1, so its two rows are cells 0 and 2.
            var (server, first, _) = await ConnectListViews(new Dictionary<int, Guid> { [0] = Parking, [2] = Lobby }, new Dictionary<int, Guid>());
            Phone.OpenMain(server, 3000);
            Assert.Equal(new[] { "Parking", "Lobby" }, ListCells());

            var list = (RecyclerView)Driver.Find("cameras_recyclerView");
            // A long press on the second row, which is cell 2, opens the tree to replace its
            // camera.
            Looper.Run(() => list.FindViewHolderForLayoutPosition(1).ItemView.PerformLongClick());
            Looper.RunFor(1000);
            Assert.IsType<AddViewTreeActivity>(ActivityStack.Top);
            var entrance = ViewDump.Walk(ActivityStack.Top.Window.DecorView).OfType<TextView>().First(t => t.Text == "Entrance");
            // The tap lands on the tree row that contains the Entrance label.
            Driver.Tap(((RecyclerView)Driver.Find("tree_nodes")).FindContainingItemView(entrance));
            Looper.RunFor(2000);

            Assert.IsType<MainActivity>(ActivityStack.Top);
            // Key 2 is kept: the new camera goes to the cell's own index, not to the row position
            // 1.
            Assert.Equal(new Dictionary<int, Guid> { [0] = Parking, [2] = Entrance }, StoredViews().Single(v => v.Id == first.Id).Dict);
            Assert.Equal(new[] { "Parking", "Entrance" }, ListCells());
        }

        [Fact]
        public async Task ScrollingTheListAgainAfterAPauseLoadsSingleFramesAndOpensNoStreams()
        {
            var cameras = new[] { Entrance, Parking, Lobby };
            // Thirty cells cycling through the three cameras, more than fit on the screen.
            var (server, _, _) = await ConnectListViews(Enumerable.Range(0, 30).ToDictionary(i => i, i => cameras[i % 3]), new Dictionary<int, Guid>());
            Phone.OpenMain(server, 3000);
            // The wait lets the first screenful load before the last visible position is recorded.
            Looper.RunFor(4000);
            var list = (RecyclerView)Driver.Find("cameras_recyclerView");
            int last = ((LinearLayoutManager)list.GetLayoutManager()).FindLastVisibleItemPosition();

            // Requests from here on belong to the scroll.
            int before = ServerStandin.Instance.Requests.Count;
            // Dragging upward from y 900 to y 300 scrolls the list down.
            Driver.Drag("cameras_recyclerView", 100, 900, 100, 300);
            Looper.RunFor(1500);
            Assert.True(((LinearLayoutManager)list.GetLayoutManager()).FindLastVisibleItemPosition() > last);
            var requests = ServerStandin.Instance.Requests.Skip(before).ToList();
            // Newly shown cells load single frames from /mobile with oneframeonly=true, and none
            // of them opens a /video stream.
            Assert.Contains(requests, r => r.Path == "/mobile" && r.Params.GetValueOrDefault("oneframeonly") == "true");
            Assert.DoesNotContain(requests, r => r.Path == "/video");
        }

        [Fact]
        public async Task ATapOnAListCellWhoseCameraIsGoneOpensNothingAndOnACameraOpensItInFullscreen()
        {
            // Cell 1 holds a new Guid that no channel has.
            var (server, _, _) = await ConnectListViews(new Dictionary<int, Guid> { [0] = Entrance, [1] = Guid.NewGuid() }, new Dictionary<int, Guid>());
            Phone.OpenMain(server, 3000);

            Driver.Item("cameras_recyclerView", 1);
            Looper.RunFor(500);
            // Tapping that cell leaves MainActivity on top.
            Assert.IsType<MainActivity>(ActivityStack.Top);

            Driver.Item("cameras_recyclerView", 0);
            Looper.RunFor(1000);
            Assert.IsType<FullscreenActivity>(ActivityStack.Top);
        }
    }
}
