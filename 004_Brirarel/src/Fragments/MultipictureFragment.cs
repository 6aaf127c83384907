/*
 * Shows a grid of live camera cells for one connected server and lets the user switch grids from a
 * side drawer, change or hide a camera in a cell, and open a camera full screen. OnCreate builds a
 * MultipicturePresenter and a GridsPanelPresenter from the stored server config, and the fragment
 * then serves as the view for both. When a grid is shown, its layout is inflated and each cell is
 * recorded in _camerasCellsList; a one-shot global layout listener starts the cameras once the
 * cells have been laid out. Incoming frames and states reach cells by camera id or by position.
 * Batch decoding goes through a single AsyncTask, and batches that arrive while it is still
 * running are dropped. Popup and menu actions start AddViewTreeActivity for a result, and
 * OnActivityResult feeds that result back to the presenter.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Common.Helpers;
using Core.Helpers;
using Core.Helpers.Servers;
using static Core.Helpers.SharedLogic;
using Localization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Brirarel.Controllers;
using Brirarel.Fragments;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Presenters;
using Brirarel.Storage;
using Brirarel.UIControls.Adapters;
using Brirarel.Util;
using Brirarel.Util.Extensions;
using Brirarel.Views.Multipicture;
using Manager;
using Newtonsoft.Json;
using PopupMenu = Android.Support.V7.Widget.PopupMenu;

namespace Brirarel.Fragments
{
	/// <summary>
	/// Implements the views of both presenters and also the layout listener that starts the cameras
	/// after a grid is laid out.
	/// </summary>
	public class MultipictureFragment : RetainableFragment, IMultipictureView, IGridsPanelView, ViewTreeObserver.IOnGlobalLayoutListener
	{
		public static readonly string RetainedFragmentKey = "com.brirarel.mobile.MultipictureFragment";
		/// <summary>
		/// Argument key for the connected server's Guid, stored as a string and read in OnCreate.
		/// </summary>
		public static readonly string ConnectedServerBundleKey = "com.brirarel.mobile.ConnectedServer";
		/// <summary>
		/// Argument key read in OnViewCreated to decide whether the grids panel starts open; it
		/// defaults to false.
		/// </summary>
		public static readonly string KeepGridPanelOpenBundleKey = "com.brirarel.mobile.KeepGridPanelOpen";

		/// <summary>
		/// These ids are both the popup menu item ids and the keys of _cellPopupActions, so the
		/// click handler can find its action from the clicked item.
		/// </summary>
		private const int ChooseCameraPopupMenuId = 0;
		private const int HideCameraPopupMenuId   = 1;

		/// <summary>
		/// Request codes that let OnActivityResult tell the edit-view result from the choose-camera
		/// result.
		/// </summary>
		public const int EditViewRequestCode     = 1;
		public const int ChooseCameraRequestCode = 2;

		/// <summary>
		/// The OK and cancel values -1 and 0 match Android's RESULT_OK and RESULT_CANCELED.
		/// </summary>
		public const int EditViewResultCodeOk       = -1;
		public const int EditViewResultCodeCancel   = 0;
		public const int ChooseCameraResultCodeOk   = -1;
		public const int ChooseCameraResultCodeCancel= 0;

		private RecyclerView _gridsList;
		private DrawerLayout _gridsSelectionPanel;
		private LinearLayout _multipictureViewContainer;

		private MultipictureView                  _multipictureView;
		/// <summary>
		/// Parsed from the arguments in OnCreate, replaced in OnServerChanged and passed to the
		/// fullscreen screen.
		/// </summary>
		public Guid ConnectedServerId { get; set; }

		private Brirarel.Presenters.MultipicturePresenter          _multipicturePresenter;
		private Brirarel.Presenters.GridsPanelPresenter            _gridsPanelPresenter;

		private Android.OS.PowerManager.WakeLock  _wakeLock;
		private LinearLayoutManager _layoutManager;
		private IFragmentOnNavigationListener _navigationListener;
		/// <summary>
		/// At most one decode task is active; ShowFrames checks it before starting another and
		/// ClearResourcesAndRemoveHandlers cancels it.
		/// </summary>
		private MultipictureDecodeBitmapAsyncTask _decodeTask;
		private MultipictureGridsPanelAdapter _multipictureGridsPanelAdapter;
		/// <summary>
		/// Maps a popup item id to a handler that takes the position of the cell the popup was
		/// opened on.
		/// </summary>
		private readonly Dictionary<int, Action<int>> _cellPopupActions = new Dictionary<int, Action<int>>();
		/// <summary>
		/// Cells of the grid now shown. It is cleared when a new grid view is added and refilled by
		/// InitializeCameraCell and InitializeEmptyCell.
		/// </summary>
		private List<MultipictureCell> _camerasCellsList;

		/// <summary>
		/// Set by OnPause so that OnResume restarts the cameras only after a real pause; on first
		/// display they start from OnGlobalLayout instead.
		/// </summary>
		private bool _wasPaused;


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			this.HasOptionsMenu = true;
			_camerasCellsList = new List<MultipictureCell>();

			// A missing Arguments bundle or key gives null or empty here, and the method then
			// returns before building any presenter.
			string serverGuid = this.Arguments?.GetString(ConnectedServerBundleKey, string.Empty);
			if (string.IsNullOrEmpty(serverGuid))
			{
			     return;   
			}

			// A string that is not empty but is not a Guid makes Guid.Parse throw a
			// FormatException.
			ConnectedServerId = Guid.Parse(serverGuid);
			var repository = new Brirarel.Storage.ServersRepository(false);
			MultipleServersConfig servs = repository.GetMultipleServersConfig();
			int multipictureFps        = PreferencesHelper.GetMultipictureFps(this.Context);

			var viewsRepository = new ViewsRepository(ConnectedServerId, repository);
			var configProvider  = new ContextDependentConfigurationProvider(this.Context);
			_multipicturePresenter = new Brirarel.Presenters.MultipicturePresenter(this, new Brirarel.Models.MultipictureModel(servs, multipictureFps), servs, repository, viewsRepository, configProvider);
			// Only UserView entries of the config are offered in the grids panel.
			var grids = servs.GetViews().OfType<UserView>().ToList();
			_gridsPanelPresenter = new Brirarel.Presenters.GridsPanelPresenter(this, grids);
			_gridsPanelPresenter.GridChanged += OnGridChanged;

			// Создание списка действий для элементов Popup
			_cellPopupActions.Add(ChooseCameraPopupMenuId, OnChoosePopupMenuItemClicked);
			// The two ids must be distinct, because Dictionary.Add throws on a duplicate key.
			_cellPopupActions.Add(HideCameraPopupMenuId, OnHidePopupMenuItemClicked);
		}

		private void OnGridChanged(object sender, GridChangedEventArgs gridChangedEventArgs)
		{
			// Reloads the config on every grid change, so views saved since OnCreate are seen, and
			// passes it to the presenter.
			var repository = new ServersRepository(false);
			MultipleServersConfig servs = repository.GetMultipleServersConfig();
			// A null or empty config makes the event do nothing.
			if (servs is null || servs.IsEmpty)
			{
				return;
			}
			
			_multipicturePresenter.SetConnectedServer(servs);
			Guid gridId = gridChangedEventArgs.GridId;
			// First throws InvalidOperationException if the chosen grid id is not among the
			// config's user views.
			var view = servs.GetViews().OfType<Manager.UserView>().First(userView => userView.Id == gridId);
			Manager.ApplicationManager.ConfigStorage.SaveLastShownGridId(gridId);
			YandexMetricaReporter.ReportEvent("Сменил текущий вид");
			// List grids are not drawn by this fragment; the host is asked to navigate instead.
			// The navigation listener is null unless the host is MainActivity.
			if (view.GreedView == Greed.List)
			{
				_navigationListener?.OnNavigate(Resource.Id.navigation_multipicture);
			}
			else
			{
				_multipicturePresenter.ChangeGrid(gridId);
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.MultipictureFragmentLayoutGG18, container, false);
			
			_multipictureViewContainer = view.FindViewById<LinearLayout>(Resource.Id.multipictureLayout);
			_gridsList                 = view.FindViewById<RecyclerView>(Resource.Id.gridsSelectionList);
			_gridsSelectionPanel       = view.FindViewById<DrawerLayout>(Resource.Id.panelDrawerLayout);
			// A transparent scrim keeps the camera grid from being dimmed while the drawer is
			// open.
			_gridsSelectionPanel.SetScrimColor(Android.Graphics.Color.Transparent);

			_multipictureGridsPanelAdapter = new MultipictureGridsPanelAdapter(this.Context);
			// A tap on a panel row goes through OnMultipictureGridChanged to the grids panel
			// presenter.
			_multipictureGridsPanelAdapter.ItemClicked += OnMultipictureGridChanged;
			
			_gridsList.SetAdapter(_multipictureGridsPanelAdapter);
			_layoutManager = new LinearLayoutManager(this.Context);
			_gridsList.SetLayoutManager(_layoutManager);

			return view;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate(Resource.Menu.multipicture_menu, menu);
			menu.FindItem(Resource.Id.navigation_viewsList).SetTitle(CustomLocalization.Strings.MenuCamerasTitle);
			menu.FindItem(Resource.Id.navigation_camerasList).SetTitle(CustomLocalization.Strings.MenuViewsTitle);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{

			// The cameras-list item only opens the grids drawer. The views-list item opens the
			// view editor for the current grid, and a successful result reloads that grid in
			// OnActivityResult.
			if (item.ItemId == Resource.Id.navigation_camerasList)
			{
				ShowPanel();
				return true;
			}
			else if (item.ItemId == Resource.Id.navigation_viewsList)
			{
				 var intent = new Intent(this.Context, typeof(Controllers.AddViewTreeActivity));
				 intent.PutExtra(Controllers.GridSelectionActivity.GridTypeExtraKey, _multipicturePresenter.CurrentGrid.GreedView.ToString());
				 intent.PutExtra(Controllers.GridSelectionActivity.EdittingViewGuidExtraKey, _multipicturePresenter.CurrentGrid.Id.ToString());
				 intent.PutExtra(Controllers.GridSelectionActivity.ConnectedServerExtraKey, _multipicturePresenter.CurrentServer.FindServ.ToString());
				 
				StartActivityForResult(intent, EditViewRequestCode);
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		public override void OnPause()
		{
			base.OnPause();
			_wasPaused = true;
		     // Streams stop and the wake lock is released while the fragment is not visible.
		     _multipicturePresenter.StopCameras();
             SetPreventSleep(false);
		}

		public override void OnResume()
		{
		     base.OnResume();
             // Assumes a grid view already exists; detectors are rebuilt on each resume.
             _multipictureView.ReinitializeGestureDetectors();
             if (_wasPaused) {
                   _multipicturePresenter.StartCameras();
             }
		     // The screen is kept awake only when the user preference asks for it.
		     var preventSleep = PreferencesHelper.PreventSleep(this.Context);
		     SetPreventSleep(preventSleep);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			bool isPanelOpen = Arguments.GetBoolean(KeepGridPanelOpenBundleKey, false);
			_gridsPanelPresenter.ShowGrids(isPanelOpen);
			// Requests the grid for Guid.Empty and then reads CurrentGrid back, so the panel
			// highlights whichever grid the presenter settled on.
			_multipicturePresenter.ChangeGrid(Guid.Empty);
			_gridsPanelPresenter.SetCurrentGrid(_multipicturePresenter.CurrentGrid.Id);
			var layoutManager = _gridsList.GetLayoutManager();
			// Scrolls the panel so that the selected grid row is visible.
			layoutManager.ScrollToPosition(_multipictureGridsPanelAdapter.SelectedGrid);
			ShowRatingReviewIfNeeded();
            YandexMetricaReporter.ReportEvent("Открыл мультикартинку");
		}
		
		public override void OnDestroy()
		{
			base.OnDestroy();
			// Cancels decoding and detaches the grid view and its handlers.
			ClearResourcesAndRemoveHandlers();
		}

		public void ShowFrames(Dictionary<Guid, RawFrame> frames)
		{
		     // Callers may be on a worker thread; the task check and start are moved to the UI
		     // thread.
		     Activity.RunOnUiThread(() =>
		     {
				 // The frame values are copied into an array inside the UI-thread callback, when
				 // it runs.
				 RawFrame[] frameBuffers = frames.Select(pair => pair.Value).ToArray(); 
		         try {
		             if (_decodeTask == null)
		             {
		                 _decodeTask = new MultipictureDecodeBitmapAsyncTask(_multipictureView);
		                 _decodeTask.Execute(frameBuffers);
		             }
		             else
		             {
		                 // While the previous decode is still pending or running, this batch is
		                 // dropped. For example, if decoding takes 80 ms and batches arrive every
		                 // 40 ms, about every other batch is skipped.
		                 if (_decodeTask.GetStatus() != Android.OS.AsyncTask.Status.Finished) {
		                     return;
		                 }
		                 _decodeTask = new MultipictureDecodeBitmapAsyncTask(_multipictureView);
                    _decodeTask.Execute(frameBuffers);
		             }
		         } catch (ObjectDisposedException) {
		             _decodeTask = new MultipictureDecodeBitmapAsyncTask(_multipictureView);
		             _decodeTask.Execute(frameBuffers);
		         } catch (Exception exception) {
		             // Any other failure is logged and the batch is lost.
		             ApplicationManager.Log?.LogError(exception, "292B9786-A7A7-4F7E-9FC1-96417EA738B0", " mjpeg-");
		         }
		     });
		}
		
		public void SetTitle(string title, bool isServerView)
		{
			var actionBar = (Activity as AppCompatActivity)?.SupportActionBar;
			if (actionBar is null)
			{
				return;
			}

			actionBar.Title = title;
			// The subtitle marks server views as not editable and is cleared for user views.
			actionBar.Subtitle = isServerView ? CustomLocalization.Strings.NonEditableView : null;
		}

		public void SetCellTitle(int cellPosition, string title)
		{
			// Cells are matched by layout position; an unknown position is ignored.
			MultipictureCell cellToChange = _camerasCellsList.Find(c => c.Position == cellPosition);
			if (cellToChange is null)
			{
				return;
			}
			
			cellToChange.Title.Text = title;
		}

		public void SetCellId(int cellPosition, Guid newId)
		{
			MultipictureCell cellToChange = _camerasCellsList.Find(c => c.Position == cellPosition);
			if (cellToChange is null)
			{
				return;
			}
			cellToChange.CameraId = newId;
		}

		public void HideCell(int cellPosition)
		{
			// Only the cell state changes; its CameraId stays as it was.
			_camerasCellsList.Find(c => c.Position == cellPosition)?.SetState(MultipictureCell.State.CameraNotSelected);
		}

		public Size GetCellSize(Guid cellId)
		{
			// Returns Size.Empty when no cell shows the camera. If several cells show it, the
			// first one sets the size.
			if (!TryGetCellForCameraId(cellId, out List<MultipictureCell> cells))
			{
			    return Size.Empty;   
			}

			float density = Resources.DisplayMetrics.Density;
			MultipictureCell cell = cells.First();
			// Scales by display density; for example, a 160×90 cell at density 2.0 gives 320×180.
			return new Size((int)(cell.Width * density), (int)(cell.Height * density));
		}

		public void ShowNoAutorizationMessage(Guid cellId)
		{
			SetStateForCell(cellId, MultipictureCell.State.NoAuthorization);
		}

		public void ShowLoadIndicator(Guid cellId)
		{
			SetStateForCell(cellId, MultipictureCell.State.WaitingForFrames);
		}

		public void ShowLoadIndicator(int cellPosition)
		{
			// Unlike the Guid overloads, this sets the state on the calling thread.
			_camerasCellsList.FirstOrDefault(multipictureCell => multipictureCell.Position == cellPosition)?.SetState(MultipictureCell.State.WaitingForFrames);
		}

		public void ShowNoConnectionIndicator(Guid cellId)
		{
			SetStateForCell(cellId, MultipictureCell.State.NoConnetion);
		}

		public void ShowPreview(Guid cellId, RawFrame frame)
		{
			ShowFrameInternal(cellId, frame, isPreview: true);
		}

		public void ShowGrid(Manager.UserView grid)
		{
			// Replaces any previous grid view and empties the cell list.
			AddMultipictureView(grid.GreedView);

			var cells = _multipictureView.GetCells();
			Dictionary<int, Guid> cameras = grid.Dict;
			// The counter pairs layout cell order with the keys of grid.Dict. With {0:A, 2:B} in a
			// four-cell layout, cells 0 and 2 get cameras and cells 1 and 3 are empty.
			int position = 0;
			foreach (MultipictureCell cell in cells) {
				if (cameras.ContainsKey(position))
				{
					InitializeCameraCell(cameras[position], cell, grid.IsServerView);
				}
				else
				{
					InitializeEmptyCell(cell, grid.IsServerView);
				}

				position++;
			}

			// Cameras are started in OnGlobalLayout, after this layout pass gives the cells real
			// sizes.
			_multipictureView.ViewTreeObserver.AddOnGlobalLayoutListener(this);

			// The warning depends on the presenter's CurrentGrid rather than on the grid argument.
			if (!_multipicturePresenter.CurrentGrid.IsServerView)
			{
				return;
			}
			Android.Graphics.Color color = Resources.GetColor(Resource.Color.light_blue);
			this.ShowServerViewWarningIfNeeded(color);
		}

		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			if (requestCode == EditViewRequestCode && resultCode == EditViewResultCodeOk)
			{
				// Reloads the current grid by id so edits made in the editor show up.
				_multipicturePresenter.ChangeGrid(_multipicturePresenter.CurrentGrid.Id);
			}
			else if (requestCode == ChooseCameraRequestCode && resultCode == ChooseCameraResultCodeOk)
			{
				// -1 is the fallback position when the extra is missing.
				int changedCellPosition = data.GetIntExtra(AddViewTreeActivity.EdittedCameraExtraKey, -1);
				var cameraId            = Guid.Parse(data.GetStringExtra(AddViewTreeActivity.NewCameraIdExtraKey));
				_multipicturePresenter.OnChangeCamera(changedCellPosition, cameraId);
			}
		}

		public void OnCamerasNavigationItemPressed()
		{
			// Same editor launch as the menu item but without the grid type extra.
			var intent = new Intent(this.Context, typeof(Controllers.AddViewTreeActivity));
			intent.PutExtra(Controllers.GridSelectionActivity.EdittingViewGuidExtraKey, _multipicturePresenter.CurrentGrid.Id.ToString());
			intent.PutExtra(Controllers.GridSelectionActivity.ConnectedServerExtraKey, _multipicturePresenter.CurrentServer.FindServ.ToString());
			StartActivityForResult(intent, EditViewRequestCode);
		}

		private void SetPreventSleep(bool on)
		{
		     try {
		         // The wake lock is created lazily. Turning it off releases it if held and drops
		         // the reference, so the next call that turns it on creates a new lock.
		         if (_wakeLock is null)
		         {
		             var powerManager = (PowerManager)Context.GetSystemService(Context.PowerService);
		            _wakeLock        = powerManager.NewWakeLock(WakeLockFlags.ScreenBright, "WakeLock");
		         }

		         if (on)
		         {
		             _wakeLock.Acquire();
		         }
		         else
		         {
		             if (_wakeLock.IsHeld) {
		                 _wakeLock.Release();
		             }

		             _wakeLock = null;
		         }
		     } catch (Exception exception) {
		         // Wake lock errors are logged and not rethrown.
		         ApplicationManager.Log.LogError(exception, "40deb4f5-8946-42d6-bd3f-bb5fd039901c", "scrollable multipicture wakelock");
		     }
		}

		public void OnServerChanged(Guid serverId)
		{
			// The old presenter's streams are stopped before it is replaced by one built for the
			// new server, the same way OnCreate builds it.
			_multipicturePresenter.StopCameras();
			ConnectedServerId = serverId;
			var repository = new Brirarel.Storage.ServersRepository(false);
			MultipleServersConfig servs = repository.GetMultipleServersConfig();
			int multipictureFps = PreferencesHelper.GetMultipictureFps(this.Context);

			var viewsRepository = new ViewsRepository(ConnectedServerId, repository);
			var configProvider  = new ContextDependentConfigurationProvider(this.Context);
			_multipicturePresenter = new Brirarel.Presenters.MultipicturePresenter(this, new Brirarel.Models.MultipictureModel(servs, multipictureFps), servs, repository, viewsRepository, configProvider);
			_multipicturePresenter.ChangeGrid(Guid.Empty);
			// The panel gets the user views of the newly loaded config.
			_gridsPanelPresenter.UserChangeGrids(servs.GetViews().OfType<Manager.UserView>().ToList());
			_gridsPanelPresenter.SetCurrentGrid(_multipicturePresenter.CurrentGrid.Id);
		}
		
		private void StartFullscreenActivity(Guid cameraId)
		{
			YandexMetricaReporter.ReportEvent("Открыл полноэкранный режим");
			var intent = new Intent(this.Context, typeof(Controllers.FullscreenActivity));
			string serverId = ConnectedServerId.ToString();
			intent.PutExtra(Controllers.FullscreenActivity.ServerIdBundleKey, serverId);
			intent.PutExtra(Controllers.FullscreenActivity.CameraIdBundleKey, cameraId.ToString());
			intent.PutExtra(Controllers.FullscreenActivity.ViewIdBundleKey, _multipicturePresenter.CurrentGrid.Id.ToString());
			// Streams stop before the fullscreen screen opens; OnPause then sets _wasPaused, so
			// OnResume starts them again on return.
			_multipicturePresenter.StopCameras();
			StartActivity(intent);
		}

		private void AddMultipictureView(Manager.Greed gridType)
		{
			// The previous grid view is detached first so its handlers and cells do not outlive
			// it.
			ClearResourcesAndRemoveHandlers();
			var inflator     = LayoutInflater.FromContext(Context);
			int layoutResId  = GetLayoutResourceForGrid(gridType);
			// Inflated without a parent, so explicit layout params are set below before the view
			// is added.
			_multipictureView = inflator.Inflate(layoutResId, null, false) as MultipictureView;
			// If the layout root is not a MultipictureView, the field is left null and nothing is
			// added.
			if (_multipictureView is null)
			{ 
				return;   
			}

			// Cells of server views cannot be dragged to swap positions.
			_multipictureView.IsDraggingEnabled = !_multipicturePresenter.CurrentGrid.IsServerView;
			_multipictureView.CellTapped      += OnCellTapped;
			_multipictureView.CellLongPressed += OnCellLongPressed;
			_multipictureView.CellsSwapped    += OnCellsSwapped;

			// The grid fills the container in both directions.
			_multipictureView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			_multipictureView.ReinitializeGestureDetectors();

			_multipictureViewContainer.AddView(_multipictureView);
			// Emptied here so that the Initialize calls in ShowGrid rebuild it for the new cells.
			_camerasCellsList.Clear();
		}

		private void OnCellsSwapped(object sender, CellsSwappedEventArgs cellsSwappedEventArgs)
		{
			int firstPosition = cellsSwappedEventArgs.FirstCellIndex;
			int secondPosition = cellsSwappedEventArgs.SecondCellIndex;
			_multipicturePresenter.OnCellsSwapped(firstPosition, secondPosition);
		}

		private void OnCellTapped(object sender, EventArgs args)
		{
			if (!(sender is MultipictureCell anchorCell))
			{
				return;
			}
				
			Guid cameraId = anchorCell.CameraId;
			// An empty cell opens the camera chooser popup; a filled one opens full screen.
			if (cameraId == Guid.Empty) {
				ShowPopup(anchorCell);
				return;
			}
			
			StartFullscreenActivity(cameraId);
		}

		private void OnCellLongPressed(object sender, EventArgs args)
		{
			if (!(sender is MultipictureCell anchorCell)) {
			     return;   
			}

			ShowPopup(anchorCell);
		}
		
		private void InitializeCameraCell(Guid cameraId, MultipictureCell cell, bool isCellReadOnly)
		{
			Manager.Camera camera = _multipicturePresenter.GetCameraByIdOrNull(cameraId);
			// A camera id that the presenter no longer knows turns the cell into an empty one.
			if (camera is null)
			{
				InitializeEmptyCell(cell, isCellReadOnly);
				return;
			}
			cell.Title.Text = camera.Name;
			cell.CameraId = cameraId;
			cell.SetState(MultipictureCell.State.WaitingForFrames);
			_camerasCellsList.Add(cell);
		}

		private void InitializeEmptyCell(MultipictureCell cell, bool isCellReadOnly)
		{
			cell.SetState(MultipictureCell.State.None);
			// Read-only cells keep their title and show no add-camera placeholder.
			if (!isCellReadOnly)
			{
				cell.Title.Text = CustomLocalization.Strings.CameraNotSelected;
			}
			cell.CameraId = Guid.Empty;
			cell.ToggleAddCameraPlaceHolder(!isCellReadOnly);
			_camerasCellsList.Add(cell);
		}

		private void OnMultipictureGridChanged(object sender, EventArgs args)
		{
			if (!(sender is View anchorView))
			{
			     return;   
			}
			// RecyclerView gives -1 (NO_POSITION) if the view is not an adapter child, and that
			// value is passed on unchanged.
			int index = _gridsList.GetChildAdapterPosition(anchorView);
			_gridsPanelPresenter.OnGridSelected(index);
		}

		private void ShowFrameInternal(Guid cellId, RawFrame frame, bool isPreview = false)
		{
			// Cells are looked up on the calling thread; decoding and drawing run on the UI
			// thread.
			if (!TryGetCellForCameraId(cellId, out var cells))
			{
			     return;   
			}

			Activity.RunOnUiThread(() => {
			    foreach (MultipictureCell cell in cells) {
			        // Each cell decodes the frame at its own size, and the bitmap is disposed once
			        // the cell has been given it.
			        using (var bitmap = BitmapHelper.DecodeBitmapFromArray(frame.Data, cell.Width, cell.Height)) {
			            if (isPreview) {
			                cell.ShowPreview(bitmap);
			            } else {
			                cell.ShowFrame(bitmap);
			            }
			        }
			    }
			});
		}

		private bool TryGetCellForCameraId(Guid cameraId, out List<MultipictureCell> cells)
		{
			// Several cells can match when one camera fills more than one position; Guid.Empty
			// matches every empty cell.
			cells = _camerasCellsList.Where(multipictureCell => multipictureCell.CameraId == cameraId).ToList();
			return cells.Any();
		}

		private void SetStateForCell(Guid cellId, MultipictureCell.State state)
		{
			if (!TryGetCellForCameraId(cellId, out var cells))
			{
				return;
			}
			Activity.RunOnUiThread(() => {
			    foreach (MultipictureCell cell in cells) {
			        cell.SetState(state);
			    }
			});
		}

		private int GetLayoutResourceForGrid(Manager.Greed grid)
		{
			// Any grid type not listed, List included, yields 0; OnGridChanged sends List grids to
			// navigation instead.
			switch (grid)
			{
				case Greed.Fifteen:
					return Resource.Layout.MultipictureFifteenCellsGridView;
				case Greed.Eight:
					return Resource.Layout.MultipictureEightCellsGridView;
				case Greed.EightCustom:
					return Resource.Layout.MultipictureEightCellsGridCustomView;
				case Greed.Six:
					return Resource.Layout.MultipictureSixCellsGridView;
				case Greed.SixCustom:
					return Resource.Layout.MultipictureSixCellsGridCustomView;
				case Greed.Four:
					return Resource.Layout.MultipictureFourCellsGridView;
				case Greed.Two:
					return Resource.Layout.MultipictureTwoCellsGridView;
				case Greed.One:
					return Resource.Layout.MultipictureOneCellGridView;
				default:
					return default;
			}
		}

		public override void OnAttach(Context context)
		{
			base.OnAttach(context);
			
			// Only a MainActivity host supplies downloaded views and navigation.
			if (!(Activity is Controllers.MainActivity activity))
			{
				return;
			}

			activity.ServerViewsDownloaded += OnServerViewsDownloaded;
			_navigationListener = activity;
		}

		public override void OnDetach()
		{
			// Last frames are saved through the presenter before detaching.
			_multipicturePresenter.SaveLastFrames();
			base.OnDetach();
			if (!(Activity is Controllers.MainActivity activity))
			{
				return;
			}
			activity.ServerViewsDownloaded -= OnServerViewsDownloaded;
			activity.SupportActionBar.SetDisplayUseLogoEnabled(false);
			_navigationListener = null;
		}

		private void OnServerViewsDownloaded(List<Manager.UserView> grids)
		{
			// Downloaded views refresh the adapter and are passed to the panel presenter.
			_multipictureGridsPanelAdapter.Grids = grids;
			_multipictureGridsPanelAdapter.NotifyDataSetChanged();
			_gridsPanelPresenter.UserChangeGrids(grids);
		}

		public void ShowPanel()
		{
			// The drawer opens and closes at the end edge.
			_gridsSelectionPanel.OpenDrawer((int)GravityFlags.End);
		}

		public void ClosePanel()
		{
			_gridsSelectionPanel.CloseDrawer((int)GravityFlags.End);
		}

		public override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			_multipicturePresenter.UserChangeScreenOrientation();
		}

		public void SetCurrentGrid(int gridIndex)
		{
			// Only the old and new rows are redrawn to move the highlight; for example, going from
			// 1 to 3 rebinds rows 1 and 3.
			int oldPosition                             = _multipictureGridsPanelAdapter.SelectedGrid;
			_multipictureGridsPanelAdapter.SelectedGrid = gridIndex;
			_multipictureGridsPanelAdapter.NotifyItemChanged(oldPosition);
			_multipictureGridsPanelAdapter.NotifyItemChanged(gridIndex);
		}

		public void ShowGrids(List<Manager.UserView> grids)
		{
			_multipictureGridsPanelAdapter.Grids = grids;
			_multipictureGridsPanelAdapter.NotifyDataSetChanged();
		}

		public void OnGlobalLayout()
		{
			// The listener removes itself, so cameras start once per ShowGrid. Below JellyBean
			// only the older method name exists.
			if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBean)
			{
				_multipictureView.ViewTreeObserver.RemoveGlobalOnLayoutListener(this);
			}
			else
			{
				_multipictureView.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
			}
			_multipicturePresenter.StartCameras();
		}

		private void ShowPopup(MultipictureCell anchorCell)
		{
			// Server views offer no cell popup.
			if (_multipicturePresenter.CurrentGrid.IsServerView) {
			     return;   
			}

			var cameraId       = anchorCell.CameraId;
			// The position is captured when the popup opens and passed to the chosen action.
			int cameraPosition = anchorCell.Position;
			var popupMenu       = new PopupMenu(new ContextThemeWrapper(anchorCell.Context, Resource.Style.Widget_PopupMenu), anchorCell, (int)GravityFlags.End);
			CreatePopupMenuItems(popupMenu, cameraId == Guid.Empty);
			popupMenu.MenuItemClick += (sender, args) =>
			{
				int id = args.Item.ItemId;
				if (!_cellPopupActions.TryGetValue(id, out Action<int> action))
				{
					return;
				}
				action.Invoke(cameraPosition);
			};

			popupMenu.Show();
		}

		private void CreatePopupMenuItems(PopupMenu menu, bool isCellEmpty)
		{
			// A filled cell offers change and hide; an empty cell offers only choose. Change and
			// choose share an id and so run the same action.
			if (!isCellEmpty)
			{
				menu.Menu.Add(0, ChooseCameraPopupMenuId, 0, CustomLocalization.Strings.ChangeCamera);
				menu.Menu.Add(0, HideCameraPopupMenuId,   1, CustomLocalization.Strings.HideCamera);
			}
			else
			{
				menu.Menu.Add(0, ChooseCameraPopupMenuId, 0, CustomLocalization.Strings.ChooseCamera);
			}
		}

		private void OnHidePopupMenuItemClicked(int cellPosition)
		{
			// Hiding assigns Guid.Empty to that position through the presenter.
			_multipicturePresenter.OnChangeCamera(cellPosition, Guid.Empty);
		}

		private void OnChoosePopupMenuItemClicked(int cellPosition)
		{
			var intent = new Intent(Context, typeof(AddViewTreeActivity));
			intent.PutExtra(Controllers.GridSelectionActivity.GridTypeExtraKey, _multipicturePresenter.CurrentGrid.GreedView.ToString());
			intent.PutExtra(Controllers.GridSelectionActivity.EdittingViewGuidExtraKey, _multipicturePresenter.CurrentGrid.Id.ToString());
			intent.PutExtra(Controllers.GridSelectionActivity.ConnectedServerExtraKey, _multipicturePresenter.CurrentServer.FindServ.ToString());
			// The cell position travels to the chooser and returns in the result read by
			// OnActivityResult.
			intent.PutExtra(AddViewTreeActivity.EdittedCameraExtraKey, cellPosition);
			StartActivityForResult(intent, ChooseCameraRequestCode);
		}

		private void ClearResourcesAndRemoveHandlers()
		{
			try
			{
				// Cancel(true) may interrupt a running decode; a task that is already disposed is
				// ignored.
				_decodeTask?.Cancel(true);
			}
			catch (ObjectDisposedException)
			{
			}
			
			if (_multipictureView == null)
			{
				return;
			}
			
			_multipictureView.ClearCells();
			_multipictureViewContainer.RemoveView(_multipictureView);
			// Handlers are removed so the detached view no longer calls into this fragment.
			_multipictureView.CellTapped      -= OnCellTapped;
			_multipictureView.CellLongPressed -= OnCellLongPressed;
			_multipictureView.CellsSwapped    -= OnCellsSwapped;
		}

		private void ShowRatingReviewIfNeeded()
		{
			try {
				var interactor = new RatingReviewInteractor(this);
				interactor.ShowRatingReviewControllerIfNeeded(true);
			} catch (Exception exception) 
			{
				// Failures of the rating prompt are logged so they do not stop the screen from
				// opening.
				ApplicationManager.Log.LogError(exception, "da0ed99b-d2bc-4c84-8c91-6511d2eb7f60", "Ошибка модуля вычисления показа оценки приложения");
			}
		}
	}
}
