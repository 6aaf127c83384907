/*
 * Shows the saved grid views of one connected server and lets the user open, edit, delete, reorder
 * and bulk-delete them, saving each change through the repositories. The list reaches the adapter
 * from the loader started in OnCreate or from the host activity's download event, and it is
 * reloaded whenever a launched activity returns. A selection mode flag, kept across recreation,
 * drives both the adapter and the toolbar. ReinitializeActionBar needs the options menu and the
 * inflated views, so it first runs in OnCreateOptionsMenu. Adapter row events are dispatched by
 * action type to the handlers stored in _actions, using the row's adapter position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;
using Brirarel.Controllers;
using Brirarel.Models;
using Brirarel.Storage;
using Brirarel.UIControls.Adapters;
using Brirarel.UIControls.Helpers;
using Brirarel.Util;
using Manager;
using Brirarel.Interfaces;
using static Localization.CustomLocalization;
using Core.Helpers.Helpers;

namespace Brirarel.Fragments
{
    /// <summary>
    /// Besides the loader callbacks, it serves as the toolbar navigation click listener while
    /// selection mode is on, so the navigation icon leaves selection mode.
    /// </summary>
    public class ViewsFragment : RetainableFragment, Android.Support.V4.App.LoaderManager.ILoaderCallbacks, View.IOnClickListener
    {
        /// <summary>
        /// Argument key for the server id as a Guid string; the same key passes the id on to the
        /// grid editing activity.
        /// </summary>
        public static readonly string ConnectedServerBundleKey = "com.brirarel.mobile.ConnectedServer";
        /// <summary>
        /// Argument key; when true, the host's progress bar is shown until the fragment detaches.
        /// </summary>
        public static readonly string AreServerViewsDownloadingBundleKey = "com.brirarel.mobile.AreServerViewsDownloading";
        public static readonly string RetainedFragmentKey = "com.brirarel.mobile.ViewsFragment";

        /// <summary>
        /// Maps each adapter action to a handler that takes the row's adapter position. OnCreate
        /// fills it and OnGridAction reads it; an action with no entry makes the dictionary indexer
        /// throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<GridAction, Action<int>> _actions = new Dictionary<GridAction, Action<int>>();

        private ViewsAdapter _adapter;
        private Guid _connectedServerId;
        private FloatingActionButton _fab;
        private RecyclerView _gridsView;
        /// <summary>
        /// Mirrors the adapter's selection mode; saved under _isSelectionModeKey so that a
        /// recreated fragment resumes in the same mode.
        /// </summary>
        private bool _isSelectionMode;
        /// <summary>
        /// Set in OnCreateOptionsMenu; ReinitializeActionBar and OnViewsChanged look items up in
        /// it.
        /// </summary>
        private IMenu _menu;
        private IFragmentOnNavigationListener _navigationListener;

        private CheckBox _selectAllCheckbox;
        private TextView _selectAllTextView;
        private readonly string _isSelectionModeKey = "is_selection_mode";

        public Android.Support.V4.Content.Loader OnCreateLoader(int id, Bundle args)
        {
            // Builds the loader for the connected server's grids; it runs for InitLoader and again
            // for each RestartLoader with id 0.
            return new GridsLoader(Context, _connectedServerId);
        }

        public void OnLoadFinished(Android.Support.V4.Content.Loader loader, Java.Lang.Object data)
        {
            // Only a GridsLoader result is applied; any other loader is ignored.
            var gridsLoader = loader as GridsLoader;
            if (gridsLoader == null) return;

            var grids = gridsLoader.Data;
            // The whole list is replaced, so the adapter gets a full refresh rather than item
            // notifications.
            _adapter.SetViews(grids);
            _adapter.NotifyDataSetChanged();
        }

        public void OnLoaderReset(Android.Support.V4.Content.Loader loader)
        {

        }

        public void OnClick(View v)
        {
            // Reached from the toolbar navigation icon in selection mode and from the host's back
            // event, which passes null; both leave selection mode.
            ToggleSelectionMode(false);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            HasOptionsMenu = true;

            // The null-conditional gives null when no arguments were supplied, so the early return
            // also covers a missing bundle; in that case no actions are registered and no loader
            // is started.
            var connectedServerIdString = Arguments?.GetString(ConnectedServerBundleKey, string.Empty);
            if (string.IsNullOrEmpty(connectedServerIdString)) return;
            _connectedServerId = Guid.Parse(connectedServerIdString);

            var areServerViewsDownloading = Arguments?.GetBoolean(AreServerViewsDownloadingBundleKey, false);
            // Arguments cannot be null here because the server id was read from it, so Value does
            // not throw.
            if (areServerViewsDownloading.Value)
            {
                var mainActivity = Activity as MainActivity;
                mainActivity?.SetProgressBarVisibility(ViewStates.Visible);
            }

            _actions.Add(GridAction.DeleteGrid, OnGridDelete);
            _actions.Add(GridAction.EditGrid, OnGridEdit);
            _actions.Add(GridAction.SelectGrid, OnGridSelect);

            // The same id 0 is restarted in OnActivityResult; results arrive in OnLoadFinished.
            LoaderManager.InitLoader(0, null, this);

            if (savedInstanceState != null)
            {
                // Only the flag is restored here; OnViewCreated later passes it to the newly
                // created adapter.
                _isSelectionMode = savedInstanceState.GetBoolean(_isSelectionModeKey, false);
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.views_menu, menu);
            _menu = menu;
            // The menu exists only from this point, so this is the earliest moment the toolbar can
            // reflect the restored selection mode.
            ReinitializeActionBar();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.views_menu_toggle_selection_mode:
                    OnToggleSelectionModeMenuItemClicked();
                    break;
                case Resource.Id.views_menu_delete:
                    OnDeleteViewsMenuItemClicked();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_views, container, false);

            _selectAllCheckbox = view.FindViewById<CheckBox>(Resource.Id.fragment_views_all_check_box);
            // CheckedChange only relabels the text view. Click, raised by a user tap, applies the
            // selection to the adapter, so setting Checked in code (as OnViewsChanged and
            // ToggleSelectionMode do) selects or clears no rows.
            _selectAllCheckbox.CheckedChange += OnAllCheckboxCheckedChanged;
            _selectAllCheckbox.Click += OnAllCheckboxClicked;
            _selectAllCheckbox.Visibility = ViewStates.Gone;

            _selectAllTextView = view.FindViewById<TextView>(Resource.Id.fragment_views_select_all_text_view);
            // A tap on the label flips the checkbox in code and then applies the selection itself,
            // because a change made in code raises no Click.
            _selectAllTextView.Click += OnSelectAllTextViewClicked;
            _selectAllTextView.Text = Strings.SelectAll.ToUpper();
            _selectAllTextView.Visibility = ViewStates.Gone;

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _fab = view.FindViewById<FloatingActionButton>(Resource.Id.fragment_views_fab);
            _fab.Click += FabOnClick;

            _gridsView = view.FindViewById<RecyclerView>(Resource.Id.fragment_views_grids_view);
            _adapter = new ViewsAdapter();
            // A selection mode kept over a rotation or restored from saved state carries over to
            // the new adapter; set before ViewsChanged is wired, as the menu may not exist yet.
            _adapter.ToggleSelectionMode(_isSelectionMode);
            _adapter.GridActionInvoked += OnGridAction;
            _adapter.ViewsChanged += OnViewsChanged;
            _adapter.ViewsSwapped += OnViewsSwapped;
            var layoutManager = new LinearLayoutManager(Context);

            _gridsView.SetLayoutManager(layoutManager);
            _gridsView.SetAdapter(_adapter);
            // Row touch gestures are handled by ViewsItemTouchHelper over the same adapter. The
            // adapter's ViewsSwapped event reports a reorder, and OnViewsSwapped saves it.
            new ItemTouchHelper(new ViewsItemTouchHelper(_adapter))
                .AttachToRecyclerView(_gridsView);

            // Reports an analytics event each time the view is created.
            Core.Helpers.SharedLogic.YandexMetricaReporter.ReportEvent("Открыл виды");
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            // Null when the host does not implement the interface; OnGridSelect then saves the
            // chosen id without navigating.
            _navigationListener = Activity as IFragmentOnNavigationListener;

            var appCompatActivity = Activity as AppCompatActivity;
            var actionBar = appCompatActivity?.SupportActionBar;
            if (actionBar != null)
            {
                actionBar.Subtitle = null;
                actionBar.Title = Strings.Views;
            }

            var mainActivity = Activity as MainActivity;
            if (mainActivity != null)
            {
                // Each subscription is removed in OnDetach, so a detached fragment no longer
                // receives downloaded views or back presses.
                mainActivity.ServerViewsDownloaded += OnServerViewsDownloaded;
                mainActivity.BackButtonPressed += OnBackButtonPressed;
            }
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _navigationListener = null;

            var mainActivity = Activity as MainActivity;
            if (mainActivity == null) return;
            mainActivity.ServerViewsDownloaded -= OnServerViewsDownloaded;
            mainActivity.BackButtonPressed -= OnBackButtonPressed;
            // Hides the progress bar that OnCreate may have shown for a download that was under
            // way.
            mainActivity.SetProgressBarVisibility(ViewStates.Gone);
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Every returning activity, whatever its request or result code, triggers a reload, so
            // grids added in the editor or imported profiles appear in the list.
            LoaderManager.RestartLoader(0, null, this);
        }

        public override void OnSaveInstanceState(Bundle state)
        {
            base.OnSaveInstanceState(state);

            state.PutBoolean(_isSelectionModeKey, _isSelectionMode);
        }

        private void OnToggleSelectionModeMenuItemClicked()
        {
            ToggleSelectionMode(true);
        }

        private void OnDeleteViewsMenuItemClicked()
        {
            // Views holds pairs of grid and checked flag; three checked grids give a confirmation
            // message ending in "(3)?".
            var checkedViewsCount = _adapter.Views.Count(pair => pair.Value);

            new Android.Support.V7.App.AlertDialog.Builder(Context)
                .SetTitle(Strings.Deletion)
                .SetMessage($"{Strings.DeleteSelectedGrids} ({checkedViewsCount})?")
                .SetNegativeButton(Strings.ToCancel, (o, eventArgs) =>
                {

                })
                .SetPositiveButton(Strings.Remove, (o, eventArgs) =>
                {
                    DeleteSelectedGrids();
                })
                .Create()
                .Show();
        }

        /// <summary>
        /// Keeps the fragment flag, the adapter and the toolbar in step, and clears the select-all
        /// checkbox. It needs _menu and the inflated views, so it must not run before
        /// OnCreateOptionsMenu.
        /// </summary>
        private void ToggleSelectionMode(bool isSelectionMode)
        {
            _isSelectionMode = isSelectionMode;
            _adapter.ToggleSelectionMode(_isSelectionMode);
            _selectAllCheckbox.Checked = false;
            ReinitializeActionBar();
        }

        private void ReinitializeActionBar()
        {
            var toggleSelectionModeMenuItem = _menu.FindItem(Resource.Id.views_menu_toggle_selection_mode);
            var deleteItem = _menu.FindItem(Resource.Id.views_menu_delete);
            var mainActivity = Activity as MainActivity;
            var actionBar = mainActivity?.SupportActionBar;

            if (_isSelectionMode)
            {
                toggleSelectionModeMenuItem.SetVisible(false);

                // The delete icon starts grey; OnViewsChanged at the end of this branch turns it
                // white and enables it if a grid is already checked.
                var drawable = ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_action_delete);
                drawable.SetColorFilter(Color.Gray, PorterDuff.Mode.SrcIn);
                deleteItem.SetIcon(drawable);
                deleteItem.SetVisible(true);

                _selectAllTextView.Visibility = ViewStates.Visible;
                _selectAllCheckbox.Visibility = ViewStates.Visible;

                _fab.Visibility = ViewStates.Gone;

                if (actionBar != null)
                {
                    actionBar.Title = Strings.SelectGrids;
                }

                // Routes toolbar navigation clicks to this fragment's OnClick, which leaves
                // selection mode; the else branch hands them back to the activity.
                mainActivity?.SetToolbarNavigationClickListener(this);

                OnViewsChanged();
            }
            else
            {
                toggleSelectionModeMenuItem.SetVisible(true);
                deleteItem.SetVisible(false);

                _selectAllTextView.Visibility = ViewStates.Gone;
                _selectAllCheckbox.Visibility = ViewStates.Gone;

                _fab.Visibility = ViewStates.Visible;

                if (actionBar != null)
                {
                    actionBar.Title = Strings.Views;
                }

                mainActivity?.SetToolbarNavigationClickListener(mainActivity);
            }
        }

        private void OnServerViewsDownloaded(List<UserView> grids)
        {
            // Views downloaded by the host replace the list in the same way as a loader result.
            _adapter.SetViews(grids);
            _adapter.NotifyDataSetChanged();
        }

        private void OnViewsChanged()
        {
            // Outside selection mode the delete item is hidden, so there is nothing to update.
            if (!_isSelectionMode) return;

            var deleteItem = _menu.FindItem(Resource.Id.views_menu_delete);

            // True when at least one grid is checked. With two of five checked, the icon turns
            // white and enabled and the select-all checkbox shows as checked, even though not
            // every row is selected.
            var arePresent = _adapter.Views.Count(p => p.Value) > 0;

            var drawable = ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_action_delete);
            var color = arePresent ? Color.White : Color.Gray;
            drawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);
            deleteItem.SetIcon(drawable);
            deleteItem.SetEnabled(arePresent);

            _selectAllCheckbox.Checked = arePresent;
        }

        private void OnBackButtonPressed()
        {
            OnClick(null);
        }

        private void OnGridAction(object sender, GridClickedEventArgs gridClickedEventArgs)
        {
            // The adapter reports the row's view, not an index. NoPosition comes back for a view
            // no longer tied to an adapter row, and the action is then dropped.
            var gridPosition = _gridsView.GetChildAdapterPosition(gridClickedEventArgs.View);
            if (gridPosition != RecyclerView.NoPosition)
            {
                _actions[gridClickedEventArgs.Action](gridPosition);
            }
        }

        private void FabOnClick(object sender, EventArgs eventArgs)
        {
            var sheet = new AddViewBottomSheetFragment();
            // Guid.Empty tells the editor to create a new grid rather than edit an existing one.
            sheet.AddNewViewButtonClicked += (s, e) => StartEditGridActivity(Guid.Empty);
            // Uses request code 0 like the editor, so returning from the import screen also
            // restarts the loader.
            sheet.ImportProfilesButtonClicked += (s, e) => StartActivityForResult(new Intent(Context, typeof(ProfilesImportActivity)), 0);
            sheet.Show(ChildFragmentManager, null);
        }

        private void StartEditGridActivity(Guid editingGridId)
        {
            var intent = new Intent(Context, typeof(GridSelectionActivity));
            intent.PutExtra(ConnectedServerBundleKey, _connectedServerId.ToString());
            intent.PutExtra(GridSelectionActivity.EdittingViewGuidExtraKey, editingGridId.ToString());
            StartActivityForResult(intent, 0);

            Core.Helpers.SharedLogic.YandexMetricaReporter.ReportEvent("Добавляет новый вид");
        }

        private void OnGridSelect(int position)
        {
            var grid = _adapter.Views.ElementAt(position).Key;
            // Stores the chosen grid's id before navigating, so the destination screen can read
            // which grid to show.
            ApplicationManager.ConfigStorage.SaveLastShownGridId(grid.Id);
            _navigationListener?.OnNavigate(Resource.Id.nav_screen);
        }

        private void OnGridDelete(int position)
        {
            var grid = _adapter.Views.ElementAt(position).Key;
            new Android.Support.V7.App.AlertDialog.Builder(Context)
                .SetTitle(Strings.Deletion)
                .SetMessage($"{Strings.Remove} {grid.Name}?")
                .SetNegativeButton(Strings.ToCancel, (o, eventArgs) =>
                {

                })
                .SetPositiveButton(Strings.Remove, (o, eventArgs) =>
                {
                    // On confirmation the position captured when the dialog opened is used, so the
                    // list must not change while the dialog is shown.
                    DeleteGrid(position);
                })
                .Create()
                .Show();
        }

        private void DeleteGrid(int position)
        {
            // The grid is removed from the adapter list before it is deleted from storage; Views
            // is indexed by adapter position.
            var view = _adapter.Views.ElementAt(position).Key;
            _adapter.Views.RemoveAt(position);

            var serversRepository = new ServersRepository(false);
            var gridsRepository = new ViewsRepository(_connectedServerId, serversRepository);
            gridsRepository.Delete(view);

            // The list is never left empty: removing the last grid adds and saves a fresh default
            // grid in its place.
            if (_adapter.Views.Count == 0)
            {
                AddDefaultGrid();
            }

            Core.Helpers.SharedLogic.YandexMetricaReporter.ReportEvent("Удалил вид");

            // The item removal notice is followed by a full refresh, which also draws any default
            // row added above.
            _adapter.NotifyItemRemoved(position);
            _adapter.NotifyDataSetChanged();
        }

        private void DeleteSelectedGrids()
        {
            // The checked grids are copied first because DeleteGrid removes entries from the list
            // being read. Each position is found again by Id because earlier removals shift
            // indexes: with grids checked at 1 and 3, the second is found at 2 once the first is
            // gone.
            var checkedViews = new List<UserView>(_adapter.Views.Where(view => view.Value).Select(view => view.Key));
            foreach (var view in checkedViews)
            {
                var position = _adapter.Views.FindIndex(g => g.Key.Id == view.Id);
                DeleteGrid(position);
            }

            // Leaving selection mode afterwards hides the delete item and the select-all controls
            // and shows the add button again.
            ToggleSelectionMode(false);

            Core.Helpers.SharedLogic.YandexMetricaReporter.ReportEvent("Удалил несколько видов");
        }

        private void AddDefaultGrid()
        {
            // Called when the list is empty, so the count is 0 and the new name ends in 1.
            var grid = new UserView
            {
                Id = Guid.NewGuid(),
                GreedView = Greed.SixCustom,
                Name = $"{Strings.NewView} {_adapter.Views.Count + 1}"
            };

            _adapter.AddView(grid);

            var serversRepository = new ServersRepository(false);
            var gridsRepository = new ViewsRepository(_connectedServerId, serversRepository);
            gridsRepository.Save(grid);
        }

        private void OnGridEdit(int position)
        {
            var grid = _adapter.Views.ElementAt(position).Key;
            StartEditGridActivity(grid.Id);
        }

        private void OnSelectAllTextViewClicked(object sender, EventArgs e)
        {
            // Flips the checkbox first, because ToggleAllViewsSelection reads its new state.
            _selectAllCheckbox.Checked = !_selectAllCheckbox.Checked;
            ToggleAllViewsSelection();
        }

        private void OnAllCheckboxCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The label follows the checkbox: the text to remove the selection when checked, the
            // text to select all when not, both in upper case.
            _selectAllTextView.Text = e.IsChecked ? Strings.RemoveSelection.ToUpper() : Strings.SelectAll.ToUpper();
        }

        private void OnAllCheckboxClicked(object sender, EventArgs e)
        {
            ToggleAllViewsSelection();
        }

        private void ToggleAllViewsSelection()
        {
            // The state after the toggle decides the action: true selects every row and false
            // clears them all.
            var areAllSelected = _selectAllCheckbox.Checked;
            _adapter.ToggleAllViewsSelection(areAllSelected);
        }

        private void OnViewsSwapped(object sender, ViewsSwappedEventArgs e)
        {
            // The new order is stored in the saved multi-server config: the views list is loaded,
            // two entries are exchanged by Id, and the list is written back.
            var serversRepository = new ServersRepository(false);
            var config = serversRepository.GetMultipleServersConfig();
            // Only UserView entries are kept, so their ids can be compared with the swapped grids.
            var views = config.GetViews().OfType<UserView>().ToList();

            var firstView = e.FirstGrid;
            var secondView = e.SecondGrid;

            // Indexes are looked up by Id in the stored order, not taken from adapter positions.
            // If grids A and B are stored at 0 and 2, the saved list then has B at 0 and A at 2.
            var first = views.FindIndex(view => view.Id == firstView.Id);
            var second = views.FindIndex(view => view.Id == secondView.Id);

            Swap(views, first, second);

            config.SetViews(views.OfType<IView>().ToList());
            serversRepository.SaveMultipleServersConfig(config);
        }

        private static void Swap<T>(IList<T> list, int indexA, int indexB)
        {
            // Exchanges the entries in place; equal indexes leave the list unchanged.
            var tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
        }
    }
}
