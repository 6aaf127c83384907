/*
 * Acts as the launcher screen. It looks up the server id extra among the stored servers, and when
 * it is missing or unknown it opens the servers screen and finishes without ever setting a layout.
 * Otherwise it sets up the toolbar, the drawer header and menu, and a NavigationViewPresenter that
 * drives this screen back through its INavigationView methods: panel contents, progress dialog,
 * errors and home navigation. Each section is shown by replacing the one fragment in the
 * container, with the transaction executed at once. Fragments can take over the back button and
 * the toolbar's navigation click, and they are told through ServerViewsDownloaded when views have
 * been fetched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Brirarel.Fragments;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Notifications;
using Brirarel.Presenters;
using Brirarel.Storage;
using Brirarel.Util;
using Brirarel.Util.UIHelpers;
using Manager;
using static Localization.CustomLocalization;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Brirarel.Controllers
{
    /// <summary>
    /// The app's shell: toolbar, navigation drawer (sections or servers) and the container of the section's fragment.
    /// Started with the connected server (IntentExtrasKeys.SelectServer); without one it hands over to the servers screen.
    /// </summary>
    [Activity(MainLauncher = true)]
    public class MainActivity : AppCompatActivity, INavigationView, IFragmentOnNavigationListener, View.IOnClickListener
    {
        /// <summary>
        /// Raised on the UI thread after DownloadViewsFromServerAsync has reloaded the stored
        /// views.
        /// </summary>
        public event Action<List<UserView>> ServerViewsDownloaded;
        /// <summary>
        /// While any handler is attached, back presses go to it instead of closing the screen; an
        /// open drawer is still closed first.
        /// </summary>
        public event Action BackButtonPressed;

        /// <summary>
        /// Maps drawer items to sections. Server entries are not listed here;
        /// OnNavigationItemSelected handles them by their group.
        /// </summary>
        private static readonly Dictionary<int, NavigationPanelItem> NavigationItems = new Dictionary<int, NavigationPanelItem>
        {
            { Resource.Id.nav_view, NavigationPanelItem.NavigateToView },
            { Resource.Id.nav_cameras, NavigationPanelItem.NavigateToCameras },
            { Resource.Id.nav_views, NavigationPanelItem.NavigateToGrids },
            { Resource.Id.nav_log, NavigationPanelItem.NavigateToLog },
            { Resource.Id.nav_settings, NavigationPanelItem.NavigateToSettings },
            { Resource.Id.nav_logout, NavigationPanelItem.Logout }
        };

        private NavigationViewPresenter _presenter;
        private ServersRepository _serversRepository;
        private Guid _connectedServerId;
        /// <summary>
        /// Passed to the views screen so it can tell whether a download is in progress.
        /// </summary>
        private bool _areServerViewsDownloading;
        private DrawerLayout _drawerLayout;
        private NavigationView _navigationView;
        private Toolbar _toolbar;
        private ProgressBar _progressBar;
        private TextView _headerServerName;
        private TextView _headerServerAddress;
        /// <summary>
        /// Holds the one shown progress dialog, or null; SetProgressDialogVisibility uses it to
        /// avoid stacking dialogs.
        /// </summary>
        private CustomProgressDialog _progressDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _serversRepository = new ServersRepository();
            var serverId = Intent?.GetStringExtra(IntentExtrasKeys.SelectServer);
            // -1 when there is no extra or no stored server matches. A non-empty value that is not
            // a GUID makes Guid.Parse throw.
            var serverIndex = string.IsNullOrEmpty(serverId) ? -1 : _serversRepository.GetAll().FindIndex(s => s.FindServ == Guid.Parse(serverId));
            if (serverIndex < 0)
            {
                // Returns before SetContentView, so every view field stays null for this
                // short-lived instance.
                OpenServersScreen(ServerScreenTransitionType.WasOpenedAfterApplicationLaunch);
                return;
            }
            _connectedServerId = Guid.Parse(serverId);

            SetContentView(Resource.Layout.activity_main);
            _drawerLayout = FindViewById<DrawerLayout>(Resource.Id.main_drawer_layout);
            _toolbar = FindViewById<Toolbar>(Resource.Id.main_toolbar);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.main_progress_bar);
            _navigationView = FindViewById<NavigationView>(Resource.Id.main_navigation_view);

            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // At first the activity itself handles the toolbar's navigation button, through
            // OnClick.
            SetToolbarNavigationClickListener(this);

            var header = _navigationView.InflateHeaderView(Resource.Layout.navigation_header);
            _headerServerName = header.FindViewById<TextView>(Resource.Id.navigation_header_server_name);
            _headerServerAddress = header.FindViewById<TextView>(Resource.Id.navigation_header_server_address);
            header.Click += (sender, args) => _presenter.OnNavigationPanelHeaderClicked();
            _navigationView.InflateMenu(Resource.Menu.navigation_menu);
            _navigationView.NavigationItemSelected += OnNavigationItemSelected;
            // Titles are set after the menu is inflated, because Localize looks the items up by
            // id.
            Localize();

            _presenter = new NavigationViewPresenter(this, _serversRepository, _connectedServerId, AndroidPushNotificationService.Instance.SubscriptionExecutor);
            // The panel is filled before any server is selected.
            _presenter.OnNeedInitializeNavigationPanel();
            // On recreation the fragment manager restores the shown fragment, so the server is not
            // selected again and no section is opened.
            if (savedInstanceState != null) return;

            SelectServer(serverIndex, _connectedServerId);
            // The log section opens when the intent asks for it, for example when started from a
            // notification.
            if (Intent.GetBooleanExtra(IntentExtrasKeys.NavigateToLog, false))
                NavigateTo(NavigationPanelItem.NavigateToLog);
        }

        public override void OnBackPressed()
        {
            // The drawer is closed first, then a fragment's handler is tried, and only then the
            // default back action runs.
            if (_drawerLayout != null && _drawerLayout.IsDrawerOpen((int)GravityFlags.Start))
                _drawerLayout.CloseDrawer((int)GravityFlags.Start);
            else if (BackButtonPressed != null)
                BackButtonPressed();
            else
                base.OnBackPressed();
        }

        /// <summary>
        /// The toolbar's navigation button opens the drawer, unless a fragment has taken it over.
        /// </summary>
        public void OnClick(View v)
        {
            _drawerLayout.OpenDrawer((int)GravityFlags.Start);
        }

        public void Localize()
        {
            // Null when OnCreate returned early to the servers screen.
            if (_navigationView == null) return;
            var menu = _navigationView.Menu;
            menu.FindItem(Resource.Id.nav_view).SetTitle(Strings.MenuViewTitle);
            menu.FindItem(Resource.Id.nav_cameras).SetTitle(Strings.MenuCamerasTitle);
            menu.FindItem(Resource.Id.nav_views).SetTitle(Strings.MenuViewsTitle);
            menu.FindItem(Resource.Id.nav_log).SetTitle(Strings.MenuNotificationsTitle);
            menu.FindItem(Resource.Id.nav_settings).SetTitle(Strings.MenuSettingsTitle);
            menu.FindItem(Resource.Id.nav_logout).SetTitle(Strings.MenuDisconnectTitle);
            _navigationView.RequestLayout();
        }

        public void SetProgressBarVisibility(ViewStates visibility)
        {
            _progressBar.Visibility = visibility;
        }

        public void SetToolbarNavigationClickListener(View.IOnClickListener listener)
        {
            _toolbar.SetNavigationOnClickListener(listener);
        }

        /// <summary>
        /// nav_screen shows the last shown view; navigation_multipicture (a list view chosen in the grid screen) and
        /// topmenu_grids (a grid view chosen in the list screen) switch between the two live screens.
        /// </summary>
        public void OnNavigate(int navigationItemId)
        {
            switch (navigationItemId)
            {
                case Resource.Id.nav_screen:
                    ShowLastView(false);
                    break;
                case Resource.Id.navigation_multipicture:
                case Resource.Id.topmenu_grids:
                    ShowLastView(true);
                    break;
            }
        }

        public void NavigateTo(NavigationPanelItem navigationItem)
        {
            _drawerLayout.CloseDrawer((int)GravityFlags.Start);
            switch (navigationItem)
            {
                case NavigationPanelItem.NavigateToView:
                    ShowLastView(false);
                    break;
                case NavigationPanelItem.NavigateToCameras:
                    if (CurrentFragment is MultipictureFragment multipictureFragment)
                        multipictureFragment.OnCamerasNavigationItemPressed();
                    else
                        ShowLastView(false);
                    break;
                case NavigationPanelItem.NavigateToGrids:
                    var arguments = ServerArguments(ViewsFragment.ConnectedServerBundleKey);
                    arguments.PutBoolean(ViewsFragment.AreServerViewsDownloadingBundleKey, _areServerViewsDownloading);
                    ShowFragment(new ViewsFragment(), ViewsFragment.RetainedFragmentKey, arguments);
                    break;
                case NavigationPanelItem.NavigateToLog:
                    ShowFragment(new PushLogFragment(), null, null);
                    break;
                case NavigationPanelItem.NavigateToSettings:
                    ShowFragment(new SettingsFragment(), SettingsFragment.RetainedFragmentKey, null);
                    break;
                case NavigationPanelItem.Logout:
                    _presenter.OnUserDisconnectFromServer();
                    break;
            }
        }

        public void SetNavigationPanelVisibility(bool isVisible)
        {
            _navigationView.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public void SetNavigationPanelState(NavigationPanelState panelState)
        {
            var displayServers = panelState == NavigationPanelState.DisplayServers;
            // The two groups are toggled in opposite directions, so the drawer lists either
            // sections or servers, never both.
            _navigationView.Menu.SetGroupVisible(Resource.Id.nav_group_items, !displayServers);
            _navigationView.Menu.SetGroupVisible(Resource.Id.nav_group_servers, displayServers);
            _navigationView.RequestLayout();
        }

        public void SetProgressDialogVisibility(bool visible)
        {
            // Hiding also clears the field, so the next show builds a new dialog.
            if (!visible)
            {
                _progressDialog?.Dismiss();
                _progressDialog = null;
                return;
            }
            // Asking to show again while a dialog is up does nothing.
            if (_progressDialog != null) return;

            _progressDialog = DesignCreator.CreateProgressDialog(this, Strings.ConnectingServer, Strings.Connecting);
            // Back cannot close the dialog; only its Cancel button ends it, and it reports to the
            // presenter.
            _progressDialog.SetCancelable(false);
            _progressDialog.SetButton((int)DialogButtonType.Negative, Strings.Cancel, (sender, args) => _presenter.OnProgressDialogCancelButtonClicked());
            _progressDialog.Show();
        }

        public void ShowErrorDialog(string errorTitle, string description)
        {
            new Android.Support.V7.App.AlertDialog.Builder(this)
                .SetTitle(errorTitle)
                .SetMessage(description)
                .SetCancelable(false)
                .SetPositiveButton(Strings.Ok, (sender, args) => _presenter.OnErrorDialogPositiveButtonClicked())
                .Show();
        }

        public void InitializeNavigationPanel(NavigationPanelState panelState, IEnumerable<Server> servers, Guid currentServerId)
        {
            var menu = _navigationView.Menu;
            // The server group is rebuilt from scratch, so repeated calls do not add duplicates.
            // Null servers are skipped, items keep the given order, and only the current server is
            // checked.
            menu.RemoveGroup(Resource.Id.nav_group_servers);
            var order = 0;
            foreach (var server in servers.Where(s => s != null))
                menu.Add(Resource.Id.nav_group_servers, Resource.Id.nav_server, order++, server.ServerName)
                    .SetCheckable(true)
                    .SetChecked(server.FindServ == currentServerId);
            // The state is applied after the rebuild, so the new items get the group's visibility.
            SetNavigationPanelState(panelState);
        }

        /// <summary>
        /// After a failed or cancelled connection the servers screen comes back: the one below, or a new one.
        /// </summary>
        public void NavigateToPreviousScreenIfNeed()
        {
            // When this activity is the task root there is no screen below to return to, so a
            // servers screen is opened instead.
            if (IsTaskRoot)
                OpenServersScreen(ServerScreenTransitionType.WasOpenedDueToEmptyActivityStack);
            else
                Finish();
        }

        public void NavigateToHomeScreen(Guid serverId)
        {
            // Only a change of server while the grid fragment is shown reloads it in place. The
            // same server, or any other fragment, shows the last view instead.
            var serverChanged = serverId != _connectedServerId;
            _connectedServerId = serverId;
            if (serverChanged && CurrentFragment is MultipictureFragment multipictureFragment)
                multipictureFragment.OnServerChanged(serverId);
            else
                ShowLastView(false);
        }

        public void UpdateNavigationPanelHeader(string serverAddres, string serverName)
        {
            _headerServerAddress.Text = serverAddres;
            _headerServerName.Text = serverName;
        }

        public void NavigateToServersScreen()
        {
            OpenServersScreen(ServerScreenTransitionType.WasOpenedFromNavigationScreen);
        }

        public async Task DownloadViewsFromServerAsync(Guid serverId)
        {
            var repository = new Storage.ServersRepository(false);
            var config = repository.GetMultipleServersConfig();
            await new Network.AndroidServerViewsProvider(new AndroidHttpClient(), ApplicationManager.Log, config, repository).LoadProfilesAsync();
            var views = new Storage.ViewsRepository(serverId, repository).GetAll();
            // Hides the progress bar and notifies listeners on the UI thread, after the views have
            // been read from storage.
            RunOnUiThread(() =>
            {
                SetProgressBarVisibility(ViewStates.Gone);
                ServerViewsDownloaded?.Invoke(views);
            });
        }

        /// <summary>
        /// The fragment in the container, or null before any has been shown.
        /// </summary>
        private Fragment CurrentFragment => SupportFragmentManager.FindFragmentById(Resource.Id.main_fragment_container);

        private void OnNavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            if (e.MenuItem.GroupId == Resource.Id.nav_group_servers)
            {
                var server = _serversRepository.GetMultipleServersConfig().MainServer as Server;
                SelectServer(_serversRepository.GetAll().IndexOf(server), server.FindServ);
            }
            else
            {
                NavigateTo(NavigationItems[e.MenuItem.ItemId]);
            }
        }

        /// <summary>
        /// Connects to the server: its push subscription (by its place among the stored servers) and its configuration.
        /// </summary>
        private void SelectServer(int serverIndex, Guid serverId)
        {
            _drawerLayout.CloseDrawer((int)GravityFlags.Start);
            _presenter.OnServerSelected(serverIndex);
            _presenter.OnServerSelected(serverId);
        }

        /// <summary>
        /// The last shown view (else the first) in its screen: the list screen for a list view, else the grid screen.
        /// </summary>
        private void ShowLastView(bool keepGridPanelOpen)
        {
            // Uses the last shown view if it still exists, else the first one. With no views
            // nothing is shown, and the current fragment stays.
            var views = _serversRepository.GetMultipleServersConfig().GetViews().OfType<UserView>().ToList();
            var lastViewId = ApplicationManager.ConfigStorage.GetLastShownGridId();
            var view = views.FirstOrDefault(v => v.Id == lastViewId) ?? views.FirstOrDefault();
            if (view == null) return;

            // A list view opens the scrollable screen with its id. Every other layout opens the
            // grid screen, which gets no view id.
            if (view.GreedView == Greed.List)
            {
                var arguments = ServerArguments(ScrollableMultipictureFragment.ConnectedServerBundleKey);
                arguments.PutString(ScrollableMultipictureFragment.CurrentViewIdBundleKey, view.Id.ToString());
                arguments.PutBoolean(ScrollableMultipictureFragment.KeepGridPanelOpenBundleKey, keepGridPanelOpen);
                ShowFragment(new ScrollableMultipictureFragment(), ScrollableMultipictureFragment.RetainedFragmentKey, arguments);
            }
            else
            {
                var arguments = ServerArguments(MultipictureFragment.ConnectedServerBundleKey);
                arguments.PutBoolean(MultipictureFragment.KeepGridPanelOpenBundleKey, keepGridPanelOpen);
                ShowFragment(new MultipictureFragment(), MultipictureFragment.RetainedFragmentKey, arguments);
            }
            // Marks the view item as checked in the drawer, whichever entry led here.
            _navigationView.SetCheckedItem(Resource.Id.nav_view);
        }

        private Bundle ServerArguments(string key)
        {
            var arguments = new Bundle();
            arguments.PutString(key, _connectedServerId.ToString());
            return arguments;
        }

        private void ShowFragment(Fragment fragment, string tag, Bundle arguments)
        {
            // Every fragment gets a bundle, even an empty one.
            fragment.Arguments = arguments ?? new Bundle();
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.main_fragment_container, fragment, tag)
                .Commit();
            // Runs the replacement at once, so CurrentFragment already returns the new fragment
            // right after this call.
            SupportFragmentManager.ExecutePendingTransactions();
        }

        private void OpenServersScreen(ServerScreenTransitionType transitionType)
        {
            var intent = new Intent(this, typeof(ServersActivity));
            intent.PutExtra(ServersActivity.TransitionTypeExtraKey, transitionType.ToString());
            StartActivity(intent);
            // This screen closes, so back from the servers screen does not return to it; the
            // transition type tells that screen how it was reached.
            Finish();
        }
    }
}
