/*
 * Shows the cameras of one user grid as a scrolling grid of live image cells, with a side drawer
 * listing the grids to switch between. OnCreate reads the server and grid ids from the arguments
 * and the stored multi-server config. ReinitializeFragment then builds a presenter (caches,
 * loaders, frame receivers), a cell adapter and a grid layout manager. The presenter updates the
 * cells back through the view interface, while layout and scroll events tell it which positions
 * are visible. Frames start after the first layout of the camera list and stop on stop, detach,
 * fullscreen or reload. A screen wake lock follows the prevent-sleep setting.
 */
using Android.Views;
using Android.OS;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Common.Util;
using Common.Helpers;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS.Storage;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Core.Helpers;
using Core.Helpers.Cache;
using Core.Helpers.Helpers;
using Core.Helpers.ScrollableMultipicture;
using Core.Helpers.Servers;
using Core.Helpers.Util;
using Core.Network;
using Brirarel.Cache;
using Brirarel.Controllers;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Presenters;
using Brirarel.Storage;
using Brirarel.UIControls.Adapters;
using Brirarel.UIControls.ViewHolders;
using Brirarel.Util;
using Brirarel.Util.Extensions;
using Manager;
using static Manager.ApplicationManager;


namespace Brirarel.Fragments
{
    public class ScrollableMultipictureFragment : RetainableFragment, IScrollableMultipictureView<Bitmap>, IGridsPanelView, ViewTreeObserver.IOnScrollChangedListener
    {
        /// <summary>
        /// Argument keys. If the server id is empty or missing, OnCreate returns before the layout,
        /// the calculator and the grids presenter exist.
        /// </summary>
        public const String ConnectedServerBundleKey = "com.brirarel.mobile.ConnectedServer";
        public const String CurrentViewIdBundleKey = "com.brirarel.mobile.ActiveViewId";
        public const String RetainedFragmentKey = "com.brirarel.mobile.ScrollableMultipictureFragment";
        public const String KeepGridPanelOpenBundleKey = "com.brirarel.mobile.KeepGridPanelOpen";

        /// <summary>
        /// Amount in dp that GetRecyclerViewSize subtracts from the display height for the toolbar.
        /// </summary>
        private const Int32 ToolbarSizeInDp = 80;

        /// <summary>
        /// Links the AddViewTreeActivity launched on a long click to its result in
        /// OnActivityResult.
        /// </summary>
        private const Int32 ChooseCameraRequestCode = 2;

        /// <summary>
        /// Equals Android's RESULT_OK, so a cancelled pick is ignored.
        /// </summary>
        private const Int32 ChooseCameraResultCodeOk = -1;

        private AndroidScrollableMultipicturePresenter _presenter;

        public Action ScrollChanged { get; set; }

        private ScollableMultipictureAdapter _adapter;

        private RecyclerView _camerasRecyclerView;

        private CellSizeCalculator _cellSizeCalculator;

        private Guid _connectedServerId;

        /// <summary>
        /// Set in OnCreate and replaced in OnGridChanged for list grids; whether it is a server
        /// view decides if cells take long clicks.
        /// </summary>
        private UserView _currentGrid;

        private RecyclerView _gridsList;

        private GridsPanelPresenter _gridsPanelPresenter;

        private DrawerLayout _gridsSelectionPanel;

        /// <summary>
        /// Set by the first layout of the camera list and cleared by ReloadGrid. OnResume restarts
        /// frames only while it is true, so frames start only after the visible range has been
        /// reported.
        /// </summary>
        private Boolean _isRecyclerViewInitialized;

        private GridLayoutManager _layoutManager;

        private MultipictureGridsPanelAdapter _multipictureGridsPanelAdapter;

        private IFragmentOnNavigationListener _navigationListener;

        private ScrollableMultipictureLayout _scrollableMultipictureLayout;

        /// <summary>
        /// Created lazily by SetPreventSleep and set to null after each disable, so the next enable
        /// creates a new lock.
        /// </summary>
        private PowerManager.WakeLock _wakeLock;

        public void ShowPanel()
        {
            _gridsSelectionPanel.OpenDrawer((int)GravityFlags.End);
        }

        public void ClosePanel()
        {
            _gridsSelectionPanel.CloseDrawer((int)GravityFlags.End);
        }

        /// <summary>
        /// Notifies both the old and new positions so both rows rebind with the new SelectedGrid;
        /// when they are equal, one row is notified twice.
        /// </summary>
        public void SetCurrentGrid(Int32 gridIndex)
        {
            Int32 previousSelectedGrid = _multipictureGridsPanelAdapter.SelectedGrid;
            _multipictureGridsPanelAdapter.SelectedGrid = gridIndex;
            _multipictureGridsPanelAdapter.NotifyItemChanged(previousSelectedGrid);
            _multipictureGridsPanelAdapter.NotifyItemChanged(gridIndex);
        }

        public void ShowGrids(List<UserView> grids)
        {
            _multipictureGridsPanelAdapter.Grids = grids;
            _multipictureGridsPanelAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Runs on every scroll. When nothing is laid out, the RecyclerView finders return -1, and
        /// that value is passed on unchanged.
        /// </summary>
        public void OnScrollChanged()
        {
            Int32 firstVisiblePosition = _layoutManager.FindFirstVisibleItemPosition();
            Int32 lastVisiblePosition = _layoutManager.FindLastVisibleItemPosition();
            _presenter.UpdateVisibleItemsInterval(firstVisiblePosition, lastVisiblePosition);
        }

        /// <summary>
        /// Work is posted to the UI thread because view holders may be touched only there. With no
        /// attached Activity nothing runs. A position without a laid-out holder, such as one
        /// scrolled off screen, is skipped, and errors are logged.
        /// </summary>
        public void ShowBitmap(Bitmap bitmap, Int32 cameraIndex)
        {
            Activity?.RunOnUiThread(() =>
                                    {
                                        try
                                        {
                                            (_camerasRecyclerView.FindViewHolderForLayoutPosition(cameraIndex) as ScrollableMultipictureCellViewHolder)?.ShowImage(bitmap);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            ApplicationManager.Log.LogError(ex, "D9A012F7-BDA4-405E-B362-D50A51F6B02C", "Failed to show bitmap");
                                        }
                                    });
        }

        public void SetLoadingIndicatorVisibility(Boolean isVisible, Int32 cameraIndex)
        {
            Activity?.RunOnUiThread(() =>
                                    {
                                        try
                                        {
                                            (_camerasRecyclerView.FindViewHolderForLayoutPosition(cameraIndex) as ScrollableMultipictureCellViewHolder)?.SetLoadingIndicatorVisibility(isVisible);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            ApplicationManager.Log.LogError(ex, "F0CB7BB2-C829-4F3C-BD92-99EF8637F85F", "Failed to initialize cell");
                                        }
                                    });
        }

        /// <summary>
        /// Runs on the caller's thread and returns Size.Empty when the cell has no laid-out holder.
        /// </summary>
        public Size GetCellSize(Int32 cellIndex)
        {
            return (_camerasRecyclerView.FindViewHolderForLayoutPosition(cellIndex) as ScrollableMultipictureCellViewHolder)?.Size ?? Size.Empty;
        }

        /// <summary>
        /// Does nothing if the host is not an AppCompatActivity with a support action bar. Server
        /// views get the non-editable subtitle; for other views it is cleared.
        /// </summary>
        public void SetTitle(String title, Boolean isServerView)
        {
            Android.Support.V7.App.ActionBar actionBar = (Activity as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar;
            if (actionBar == null)
            {
                return;
            }

            actionBar.Title = title;
            actionBar.Subtitle = isServerView ? Localization.CustomLocalization.Strings.NonEditableView : null;
        }

        public void ShowFullscreenView(Guid cameraId, VideoModeTypes mode, Dictionary<Guid, RawFrame> previews, Core.Helpers.Helpers.IView grid)
        {
            Intent intent = new Intent(Context, typeof(FullscreenActivity));

            // Frames stop before the fullscreen activity starts; only the server, camera and grid
            // ids are passed to it, as strings.
            _presenter.StopReceivingFrames();

            String serverId = _connectedServerId.ToString();
            intent.PutExtra(FullscreenActivity.ServerIdBundleKey, serverId);
            intent.PutExtra(FullscreenActivity.CameraIdBundleKey, cameraId.ToString());
            intent.PutExtra(FullscreenActivity.ViewIdBundleKey, grid.ViewId.ToString());

            StartActivity(intent);
        }

        public void ReloadCell(int cellIndex)
        {
            _adapter.NotifyItemChanged(cellIndex);
        }

        /// <summary>
        /// Clearing the flag lets the next layout pass report the visible range and start frames
        /// for the new presenter. The handlers are removed from the old adapter before
        /// ReinitializeFragment replaces it.
        /// </summary>
        public void ReloadGrid()
        {
            _isRecyclerViewInitialized = false;
            _presenter.StopReceivingFrames();
            _presenter.ClearCache();
            _adapter.CellAppeared -= OnCellAppeared;
            _adapter.CellClicked -= OnCellClicked;
            _adapter.CellLongClicked -= OnCellLongClicked;

            ReinitializeFragment();
            // Reads _currentGrid after the rebuild, using the theme's warning colour.
            if (_currentGrid.IsServerView)
            {
                Android.Graphics.Color warningColor = Resources.GetColor(Resource.Color.brirarel_action_warning_color_with_background);
                this.ShowServerViewWarningIfNeeded(warningColor);
            }
        }

        #region lifecycle handling

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // An empty id stops setup here; a non-empty id that is not a Guid makes Guid.Parse
            // throw.
            String connectedServerIdString = Arguments.GetString(ConnectedServerBundleKey, string.Empty);
            if (String.IsNullOrEmpty(connectedServerIdString))
            {
                return;
            }

            _connectedServerId = Guid.Parse(connectedServerIdString);

            Boolean isTablet = Activity.IsTablet();
            _scrollableMultipictureLayout = new ScrollableMultipictureLayout(isTablet);
            _cellSizeCalculator = new CellSizeCalculator(_scrollableMultipictureLayout);

            ServersRepository serversRepository = new ServersRepository(false);
            MultipleServersConfig multipleServersConfig = serversRepository.GetMultipleServersConfig();
            if (multipleServersConfig == null || multipleServersConfig.IsEmpty)
            {
                return;
            }

            // Only UserView entries are kept, so they are the only grids the panel and the
            // presenter see.
            List<UserView> views = multipleServersConfig.GetViews().OfType<UserView>().ToList();
            Guid currentGridId = IntentUtils.GetGuid(Arguments, CurrentViewIdBundleKey);
            // A view missing from the config falls back to the first view, as the presenter does.
            _currentGrid = views.FirstOrDefault(v => v.Id == currentGridId) ?? views.FirstOrDefault();

            _gridsPanelPresenter = new GridsPanelPresenter(this, views);
            _gridsPanelPresenter.GridChanged += OnGridChanged;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ScrollableMultipictureLayout, container, false);
            _gridsList = view.FindViewById<RecyclerView>(Resource.Id.grids_list);
            _camerasRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.cameras_recyclerView);
            _gridsSelectionPanel = view.FindViewById<DrawerLayout>(Resource.Id.grids_selection_panel);
            _gridsSelectionPanel.SetScrimColor(Android.Graphics.Color.Transparent);

            _multipictureGridsPanelAdapter = new MultipictureGridsPanelAdapter(Context);
            _multipictureGridsPanelAdapter.ItemClicked += OnMultipictureGridChanged;

            return view;
        }

        /// <summary>
        /// Column count depends on orientation, so a new GridLayoutManager is built; ViewSize is
        /// recomputed before all cells rebind.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            int numberOfColumns = GetNumberOfColumns(newConfig.Orientation);

            _layoutManager = new GridLayoutManager(Context, numberOfColumns);
            _camerasRecyclerView.SetLayoutManager(_layoutManager);

            _adapter.ViewSize = GetRecyclerViewSize();
            _adapter.NotifyDataSetChanged();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            Boolean isGridPanelOpen = Arguments.GetBoolean(KeepGridPanelOpenBundleKey, false);

            // Runs first because it creates _presenter, _adapter and _layoutManager, which the
            // calls and handlers below use.
            ReinitializeFragment();
            // The layout handler starts frames once real visible positions exist; the scroll
            // listener keeps those positions current after that.
            _camerasRecyclerView.LayoutChange += OnGridRecyclerViewInitialized;
            _camerasRecyclerView.ViewTreeObserver.AddOnScrollChangedListener(this);

            _gridsList.SetAdapter(_multipictureGridsPanelAdapter);
            LinearLayoutManager layoutManager = new LinearLayoutManager(Context);
            _gridsList.SetLayoutManager(layoutManager);

            _gridsPanelPresenter.ShowGrids(isGridPanelOpen);

            _presenter.ChangeGrid(Guid.Empty);
            // The panel selection follows _currentGrid, and the grids list scrolls so that the
            // selected row is in view.
            _gridsPanelPresenter.SetCurrentGrid(_currentGrid.Id);
            _gridsList.GetLayoutManager().ScrollToPosition(_multipictureGridsPanelAdapter.SelectedGrid);
            ShowRatingReviewIfNeeded();
            Core.Helpers.SharedLogic.YandexMetricaReporter.ReportEvent("Открыл скроллящуюся мультикартинку");
        }

        public override void OnResume()
        {
            base.OnResume();
            // If the first layout has not happened yet, OnGridRecyclerViewInitialized starts the
            // frames instead.
            if (_isRecyclerViewInitialized)
            {
                _presenter.StartReceivingFrames();
            }

            // Checked on every resume, so a changed prevent-sleep setting takes effect when the
            // screen returns.
            Boolean preventSleep = PreferencesHelper.PreventSleep(Context);
            SetPreventSleep(preventSleep);
        }

        public override void OnStop()
        {
            base.OnStop();

            // _presenter is set only by ReinitializeFragment when the config is non-empty, so it
            // can be null here and in OnDetach.
            _presenter?.StopReceivingFrames();
            SetPreventSleep(false);
        }

        public override void OnActivityResult(Int32 requestCode, Int32 resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode != ChooseCameraRequestCode)
            {
                return;
            }

            if (resultCode != ChooseCameraResultCodeOk)
            {
                return;
            }

            // The cell index defaults to -1 if the extra is missing; the camera id must be a Guid
            // string.
            Int32 cellIndex = data.GetIntExtra(AddViewTreeActivity.EdittedCameraExtraKey, -1);
            Guid cameraId = Guid.Parse(data.GetStringExtra(AddViewTreeActivity.NewCameraIdExtraKey));
            _presenter.ChangeCamera(cellIndex, cameraId);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            // If the host does not implement IFragmentOnNavigationListener, this is null and
            // OnGridChanged skips navigation.
            _navigationListener = Activity as IFragmentOnNavigationListener;

            if (!(Activity is MainActivity mainActivity))
            {
                return;
            }

            // OnDetach removes this same handler, so the activity stops calling into the fragment
            // once it is detached.
            mainActivity.ServerViewsDownloaded += OnServerViewsDownloaded;
        }

        public override void OnDetach()
        {
            base.OnDetach();

            _presenter?.StopReceivingFrames();
            _presenter?.ClearCache();

            if (!(Activity is MainActivity mainActivity))
            {
                return;
            }

            mainActivity.ServerViewsDownloaded -= OnServerViewsDownloaded;
            // Turning off the logo and clearing _navigationListener happen only on the
            // MainActivity path.
            mainActivity.SupportActionBar.SetDisplayUseLogoEnabled(false);

            _navigationListener = null;
        }

        #endregion lifecycle handling

        /// <summary>
        /// ScreenBright keeps the screen on at full brightness while the lock is held. Errors from
        /// the power service are logged and not rethrown.
        /// </summary>
        private void SetPreventSleep(bool enabled)
        {
            try
            {
                if (_wakeLock == null)
                {
                    var pm = (PowerManager)Context.GetSystemService(Context.PowerService);
                    _wakeLock = pm.NewWakeLock(WakeLockFlags.ScreenBright, "WakeLock");
                }

                if (enabled)
                {
                    // The lock is reference-counted and OnResume calls this on every resume, so
                    // it is acquired only when not held yet; the one release on stop frees it.
                    if (!_wakeLock.IsHeld)
                    {
                        _wakeLock.Acquire();
                    }
                }
                else
                {
                    if (_wakeLock.IsHeld)
                    {
                        _wakeLock.Release();
                    }

                    _wakeLock = null;
                }
            }
            catch (System.Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "40deb4f5-8946-42d6-bd3f-bb5fd039901c", "scrollable multipicture wakelock");
            }
        }

        /// <summary>
        /// Reloads the config to find the chosen UserView; First throws if no UserView has the
        /// event's id. The id is saved as the last shown grid before the layout check.
        /// </summary>
        private void OnGridChanged(Object sender, GridChangedEventArgs gridChangedEventArgs)
        {
            ServersRepository serversStorage = new ServersRepository(false);
            MultipleServersConfig multipleServersConfig = serversStorage.GetMultipleServersConfig();
            if (multipleServersConfig == null || multipleServersConfig.IsEmpty)
            {
                return;
            }

            UserView gridView = multipleServersConfig
                .GetViews()
                .OfType<UserView>()
                .First((view) => view.Id == gridChangedEventArgs.GridId);

            ApplicationManager.ConfigStorage.SaveLastShownGridId(gridChangedEventArgs.GridId);
            Core.Helpers.SharedLogic.YandexMetricaReporter.ReportEvent("Сменил текущий вид");
            // Grids that are not lists are shown on another screen reached through the navigation
            // listener; only list grids are switched here, through the presenter.
            if (gridView.GreedView != Greed.List)
            {
                _navigationListener?.OnNavigate(Resource.Id.topmenu_grids);
            }
            else
            {
                // Kept before the change, as the presenter made anew on the reload shows it.
                _currentGrid = gridView;
                _presenter.ChangeGrid(gridChangedEventArgs.GridId);
            }
        }

        private void OnMultipictureGridChanged(Object sender, EventArgs eventArgs)
        {
            if (!(sender is View gridView))
            {
                return;
            }

            // The row's adapter position is the grid index; it is -1 when the row is no longer
            // bound.
            Int32 gridChangedGridIndex = _gridsList.GetChildAdapterPosition(gridView);
            _gridsPanelPresenter.OnGridSelected(gridChangedGridIndex);
        }

        private void OnServerViewsDownloaded(List<UserView> grids)
        {
            _multipictureGridsPanelAdapter.Grids = grids;
            _multipictureGridsPanelAdapter.NotifyDataSetChanged();
            // Later server views replace both the panel rows and the grids presenter's list.
            _gridsPanelPresenter.UserChangeGrids(grids);
        }

        private void OnCellAppeared(Object sender, MultipictureCellAppearEventArgs<Bitmap> multipictureCellAppearEventArgs)
        {
            IScrollableMultipictureCell<Bitmap> cell = multipictureCellAppearEventArgs.ScrollableMultipictureCell;
            Int32 cellIndex = multipictureCellAppearEventArgs.Index;
            _presenter.InitializeCell(cell, cellIndex);
        }

        /// <summary>
        /// The positions are read on every layout change, but only the first layout after creation
        /// or ReloadGrid reports them and starts frames. Later layout changes return early because
        /// OnScrollChanged covers scrolling.
        /// </summary>
        private void OnGridRecyclerViewInitialized(Object sender, View.LayoutChangeEventArgs args)
        {
            Int32 firstVisiblePosition = _layoutManager.FindFirstVisibleItemPosition();
            Int32 lastVisiblePosition = _layoutManager.FindLastVisibleItemPosition();
            if (_isRecyclerViewInitialized)
            {
                return;
            }

            _isRecyclerViewInitialized = true;

            _presenter.UpdateVisibleItemsInterval(firstVisiblePosition, lastVisiblePosition);
            _presenter.StartReceivingFrames();
        }

        private AndroidScrollableMultipicturePresenter CreatePresenter(MultipleServersConfig config)
        {
            Size displaySize = Activity.GetDisplaySizeInDp();
            // The cell size in dp is derived from the display size and the layout, and is passed
            // to the disk serializer (under the app cache directory) and to both bitmap factories.
            Size cellSize = _cellSizeCalculator.Calculate(displaySize);
            BitmapSerializer bitmapSerializer = new BitmapSerializer(Context.CacheDir.AbsolutePath, cellSize);
            AndroidRamImageCache ramImageCache = new AndroidRamImageCache();
            DiskImageCache<Bitmap> bitmapDiskImageCache = new DiskImageCache<Bitmap>(bitmapSerializer);
            ImageCache<Bitmap> bitmapCache = new ImageCache<Bitmap>(ramImageCache, bitmapDiskImageCache);

            AndroidHttpClient httpClient = new AndroidHttpClient();
            // One factory takes data with headers, parsed as ASCII, and feeds the HTTP loader of
            // the scrolling receiver. The other takes a bare body and serves the idling receiver.
            ImageDataWithHeadersPreparer prepareImageFromBodyAndHeaders = new ImageDataWithHeadersPreparer(Encoding.ASCII);
            ImageDataWithoutHeaderPreparer prepareImageFromBodyWithoutHeaders = new ImageDataWithoutHeaderPreparer();

            AndroidBitmapFactory androidBitmapFactoryFromData = new AndroidBitmapFactory(prepareImageFromBodyAndHeaders, cellSize);
            AndroidBitmapFactory androidBitmapFactoryFromBody = new AndroidBitmapFactory(prepareImageFromBodyWithoutHeaders, cellSize);

            ImageLoader<Bitmap> bitmapImageLoader = new ImageLoader<Bitmap>(httpClient, androidBitmapFactoryFromData);

            ContextDependentConfigurationProvider configurationProvider = new ContextDependentConfigurationProvider(Context);
            // Read once here, so a changed frame-rate setting applies only to a presenter created
            // later.
            Int32 mutipictureFps = configurationProvider.GetMultipictureFps();
            Logger logger = ApplicationManager.Log;
            AndroidScrollingStateFramesReceiver framesReceiver = new AndroidScrollingStateFramesReceiver(logger, bitmapImageLoader, this);

            AndroidRawFrameProviderFactory factory = new AndroidRawFrameProviderFactory();
            IdlingStateFrameReceiver<Bitmap> onPauseFrameReceiver = new IdlingStateFrameReceiver<Bitmap>(logger, this, factory, androidBitmapFactoryFromBody);

            ServersRepository serversStorage = new ServersRepository(false);

            return new AndroidScrollableMultipicturePresenter(framesReceiver, onPauseFrameReceiver, this, bitmapCache,
                                                        config, _currentGrid.Id, logger, serversStorage, configurationProvider, mutipictureFps);
        }

        private void OnCellClicked(Object sender, EventArgs eventArgs)
        {
            if (!(sender is View cellView))
            {
                return;
            }
            Core.Helpers.SharedLogic.YandexMetricaReporter.ReportEvent("Открыл полноэкранный режим");
            Int32 viewPosition = _camerasRecyclerView.GetChildAdapterPosition(cellView);
            _presenter.NavigateToFullscreen(viewPosition);
        }

        /// <summary>
        /// Subscribed only for non-server grids. It passes the grid type, grid id, server id and
        /// cell index; the pick comes back to OnActivityResult.
        /// </summary>
        private void OnCellLongClicked(Object sender, EventArgs eventArgs)
        {
            if (!(sender is View cellView))
            {
                return;
            }

            Int32 cameraIndex = _camerasRecyclerView.GetChildAdapterPosition(cellView);
            Intent intent = new Intent(Context, typeof(AddViewTreeActivity));
            intent.PutExtra(GridSelectionActivity.GridTypeExtraKey, _currentGrid.GreedView.ToString());
            intent.PutExtra(GridSelectionActivity.EdittingViewGuidExtraKey, _currentGrid.Id.ToString());
            intent.PutExtra(GridSelectionActivity.ConnectedServerExtraKey, _connectedServerId.ToString());
            intent.PutExtra(AddViewTreeActivity.EdittedCameraExtraKey, cameraIndex);
            StartActivityForResult(intent, ChooseCameraRequestCode);
        }

        private Int32 GetNumberOfColumns(Android.Content.Res.Orientation orientation)
        {
            // Any orientation other than Landscape, including undefined, uses the portrait column
            // count.
            return orientation != Android.Content.Res.Orientation.Landscape
                ? _scrollableMultipictureLayout.ColumnsInPortrait
                : _scrollableMultipictureLayout.ColumnsInLandscape;
        }

        private Size GetRecyclerViewSize()
        {
            // Works in pixels. For example, a 1920 px display height at density 3 loses 80 × 3 =
            // 240 px, leaving 1680 px. The width stays the full display width, and the cast
            // truncates any fraction.
            Size displaySize = Activity.GetDisplaySize();
            Single displayDensity = Activity.GetDisplayDensity();
            Single toolbarSize = ToolbarSizeInDp * displayDensity;
            Int32 recyclerHeight = (Int32)(displaySize.Height - toolbarSize);
            return new Size(displaySize.Width, recyclerHeight);
        }

        /// <summary>
        /// Returns without building anything when the config is missing or empty. Otherwise it
        /// creates the presenter, the adapter and the layout manager together, so the adapter's
        /// cell count equals the presenter's CamerasCount.
        /// </summary>
        private void ReinitializeFragment()
        {
            ServersRepository serversStorage = new ServersRepository(false);
            MultipleServersConfig config = serversStorage.GetMultipleServersConfig();
            if (config == null || config.IsEmpty)
            {
                return;
            }

            _presenter = CreatePresenter(config);

            Android.Content.Res.Orientation orientation = Resources.Configuration.Orientation;
            Int32 numberOfColumns = GetNumberOfColumns(orientation);
            _adapter = new ScollableMultipictureAdapter(_presenter.CamerasCount, _cellSizeCalculator)
                       {
                           ViewSize = GetRecyclerViewSize()
                       };
            _layoutManager = new GridLayoutManager(Context, numberOfColumns);
            _camerasRecyclerView.SetLayoutManager(_layoutManager);
            _camerasRecyclerView.SetAdapter(_adapter);

            _adapter.CellAppeared += OnCellAppeared;
            _adapter.CellClicked += OnCellClicked;
            // Server views cannot be edited, so their cells get no long-click handler and cannot
            // open the camera picker.
            if (!_currentGrid.IsServerView)
            {
                _adapter.CellLongClicked += OnCellLongClicked;
            }
        }

        /// <summary>
        /// Any failure of the rating prompt is only logged, so opening the screen continues.
        /// </summary>
        private void ShowRatingReviewIfNeeded()
        {
            try
            {
                RatingReviewInteractor interactor = new RatingReviewInteractor(this);
                interactor.ShowRatingReviewControllerIfNeeded(onDashboard: true);
            }
            catch (System.Exception e)
            {
                ApplicationManager.Log.LogError(e, "7c7fb181-70f6-4ea3-9918-895bf1eda458", "Ошибка модуля вычисления показа оценки приложения");
            }
        }
    }
}
