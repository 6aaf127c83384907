/*
 * Builds a tree of groups and cameras from the main server's configuration and lets the user pick
 * cameras, either one camera for a single grid cell or a set of cameras saved as a view. OnCreate
 * reads the server, view, cell and grid type from the intent and seeds the selection from the
 * view's cells. LoadTree fetches the group data when the server lacks it, then ShowTree builds the
 * tree and a fresh adapter. Clicks change _selected, UpdateChecks copies it into each node's
 * Checked flag, and SaveView writes it back as the view's cells. Expanding and collapsing set the
 * nodes' Collapsed flags and tell the adapter which rows to insert or remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Network;
using Brirarel.Storage;
using Brirarel.Util;
using Brirarel.Views.ChannelsTree;
using Brirarel.Views.ChannelsTree.Adapters;
using Brirarel.Views.ChannelsTree.AlertDialogs;
using Brirarel.Views.ChannelsTree.ViewHolders;
using Common.Helpers;
using Core.Helpers.ChannelsTree;
using Core.Helpers.Servers;
using Manager;
using static Localization.CustomLocalization;
using SearchView = Android.Support.V7.Widget.SearchView;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Brirarel.Controllers
{
    /// <summary>
    /// The camera tree. With a cell (EdittedCameraExtraKey) a tap on a camera returns it for that
    /// cell; otherwise the checked cameras, up to the layout's capacity, are saved as the view.
    /// </summary>
    [Activity(Label = "AddViewTreeActivity")]
    public class AddViewTreeActivity : AppCompatActivity
    {
        public const string EdittedCameraExtraKey = "com.brirarel.mobile.EdittedCamera";
        public const string NewCameraIdExtraKey = "com.brirarel.mobile.NewCameraId";

        /// <summary>
        /// One list instance for the activity's whole life: the search delegate gets this
        /// reference, so ShowTree clears and refills it rather than assigning a new list.
        /// </summary>
        private readonly List<TreeNode<ChannelNodeItem>> _roots = new List<TreeNode<ChannelNodeItem>>();
        /// <summary>
        /// Camera ids in cell order; SaveView turns this order into the cell numbering.
        /// </summary>
        private List<Guid> _selected;
        private List<Guid> _initialSelection;
        private UserView _view;
        private Greed _gridType;
        private int _capacity;
        /// <summary>
        /// -1 when the intent carries no cell, which means multi-select mode; 0 or more means one
        /// camera is picked for that cell.
        /// </summary>
        private int _cellPosition;
        private MultipleServersConfig _config;
        private ViewsRepository _repository;
        private ChannelsTreeAdapter _adapter;
        private RecyclerView _nodesView;
        private IMenuItem _searchItem;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_add_view_tree);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.tree_toolbar));
            SupportActionBar.Title = Strings.Cameras;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var serversRepository = new ServersRepository(false);
            _config = serversRepository.GetMultipleServersConfig();
            // A missing or unparsable extra leaves the id as Guid.Empty.
            Guid.TryParse(Intent.GetStringExtra(GridSelectionActivity.ConnectedServerExtraKey), out var serverId);
            Guid.TryParse(Intent.GetStringExtra(GridSelectionActivity.EdittingViewGuidExtraKey), out var viewId);
            _repository = new ViewsRepository(serverId, serversRepository);
            _view = _repository.Get(viewId);
            _cellPosition = Intent.GetIntExtra(EdittedCameraExtraKey, -1);
            // The grid type comes from the intent first, then from the edited view, and otherwise
            // falls back to Greed.SixCustom.
            _gridType = Enum.TryParse(Intent.GetStringExtra(GridSelectionActivity.GridTypeExtraKey), out Greed type)
                ? type
                : _view?.GreedView ?? Greed.SixCustom;
            _capacity = GridTypesHelper.GetCapacityForGridType(_gridType);
            // Cells are read in key order with empty cells dropped, then cut to the capacity: Dict
            // {2: B, 0: A, 1: Empty} with capacity 4 gives [A, B].
            _selected = (_view?.Dict ?? new Dictionary<int, Guid>()).OrderBy(p => p.Key).Select(p => p.Value)
                .Where(id => id != Guid.Empty).Take(_capacity).ToList();
            _initialSelection = _selected.ToList();

            _nodesView = FindViewById<RecyclerView>(Resource.Id.tree_nodes);
            _nodesView.SetLayoutManager(new LinearLayoutManager(this));
            LoadTree();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.tree_menu, menu);
            _searchItem = menu.FindItem(Resource.Id.tree_menu_search).SetTitle(Strings.Search);
            menu.FindItem(Resource.Id.tree_menu_sort).SetTitle(Strings.SortingAbbreviated);
            // Save only appears in multi-select mode, and never for a server view.
            menu.FindItem(Resource.Id.tree_menu_save).SetTitle(Strings.Save).SetVisible(_cellPosition < 0 && !(_view?.IsServerView ?? false));
            MenuItemCompat.SetOnActionExpandListener(_searchItem, new TreeActivityMenuOnActionExpandListener(menu));

            var searchView = (SearchView)MenuItemCompat.GetActionView(_searchItem);
            searchView.QueryHint = Strings.Search;
            var searchDelegate = new TreeActivitySearchViewDelegate(this, searchView, _roots);
            searchDelegate.SuggestionClicked += OnSuggestionClicked;
            searchView.SetOnQueryTextListener(searchDelegate);
            searchView.SetOnSuggestionListener(searchDelegate);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.tree_menu_sort:
                    // The dialog gets the alphabetical flag; picking an option stores the new
                    // order and rebuilds the tree, which also folds every root back to its
                    // collapsed state.
                    var dialog = new SortDialog(this, !PreferencesHelper.GetCamerasWasSortedByConfigurationOrder(this));
                    dialog.CheckedChange += (s, e) =>
                    {
                        PreferencesHelper.SetCamerasWasSortedByConfigurationOrderFlag(this, e.CheckedId == Resource.Id.radioButtonConfigurationOrder);
                        dialog.Dismiss();
                        ShowTree();
                    };
                    dialog.Show();
                    return true;
                case Resource.Id.tree_menu_save:
                    OnSaveMenuItemClicked();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// A changed selection is only dropped after the user confirms it.
        /// </summary>
        public override void OnBackPressed()
        {
            // SequenceEqual compares order too, so the same cameras in a different order count as
            // a change and trigger the confirmation.
            if (_selected.SequenceEqual(_initialSelection))
            {
                base.OnBackPressed();
                return;
            }

            var dialog = new ClearSelectionDialog(this);
            dialog.PositiveButtonClicked += (s, e) => Finish();
            dialog.Show();
        }

        /// <summary>
        /// The access tree is not stored with the server, so after a restart it is read from the
        /// server's configuration again; without it the cameras are shown as a flat list.
        /// </summary>
        private async void LoadTree()
        {
            var server = (Server)_config.MainServer;
            try
            {
                // The group data is only fetched when the server does not hold it yet.
                if (server.SecObjectInfo == null)
                    await new ServerConfigLoader(new AndroidHttpClient()).ParseSecObjects(server);
            }
            catch (Exception e)
            {
                ApplicationManager.Log.LogError(e, "5C3F0A47-2B8E-4D6A-9E15-7A0C4B2D9F31", "LoadTree");
                RunOnUiThread(() => Toast.MakeText(this, Strings.FailedToCreateChannelsTree, ToastLength.Short).Show());
            }

            // Runs whether the load succeeded or failed, so the tree is shown in both cases.
            RunOnUiThread(ShowTree);
        }

        private void ShowTree()
        {
            var sortAlphabetically = !PreferencesHelper.GetCamerasWasSortedByConfigurationOrder(this);
            // Every node below the roots starts collapsed, and Checked is synced with _selected
            // before the adapter reads the nodes.
            _roots.Clear();
            _roots.AddRange(TreeUtils.BuildTree(((Server)_config.MainServer).SecObjectInfo, _config.GetChannels(), sortAlphabetically));
            foreach (var root in _roots)
                Collapse(root, new List<TreeNode<ChannelNodeItem>>());
            UpdateChecks();

            // The adapter starts from a copy of the roots as its visible rows; the flags tell it
            // whether this is multi-select mode and whether the view is a server view.
            _adapter = new ChannelsTreeAdapter(_roots.ToList(), this, _cellPosition < 0, _view?.IsServerView ?? false);
            _adapter.NodeClicked += OnNodeClicked;
            _adapter.NodeCheckboxClicked += (s, e) => ToggleSelection(Node(s));
            _adapter.CollapseIconClicked += (s, e) => ToggleCollapse(Node(s), false);
            _adapter.NodeLongClicked += OnNodeLongClicked;
            _nodesView.SetAdapter(_adapter);

            var emptyText = FindViewById<TextView>(Resource.Id.tree_empty_text);
            emptyText.Text = Strings.NoCamerasAvailable;
            emptyText.Visibility = _roots.Any() ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Adapter events pass the row's view holder as sender, and the node is taken from it.
        /// </summary>
        private static TreeNode<ChannelNodeItem> Node(object holder) => ((ChannelNodeViewHolder)holder).TreeNode;

        private void OnNodeClicked(object sender, EventArgs e)
        {
            var node = Node(sender);
            // A group row folds or unfolds one level; a camera row is picked.
            if (node.Item.IsSecurityObject)
                ToggleCollapse(node, false);
            else
                Select(node);
        }

        private void OnNodeLongClicked(object sender, EventArgs e)
        {
            var dialog = new NodeOptionsDialog(this, Node(sender), WindowManager);
            dialog.OptionClicked += (s, args) =>
            {
                dialog.Dismiss();
                // Option 0 picks the node; any other option expands the whole subtree, or
                // collapses it if it is already open.
                if (args.Which == 0)
                    Select(args.Node);
                else
                    ToggleCollapse(args.Node, true);
            };
            dialog.Show();
        }

        /// <summary>
        /// The found node is revealed, highlighted and selected.
        /// </summary>
        private void OnSuggestionClicked(object sender, OnSuggestionClickedEventArgs e)
        {
            var node = e.SuggestedItem;
            var ancestors = new List<TreeNode<ChannelNodeItem>>();
            // Ancestors are listed root first, so each parent's rows are inserted before its own
            // children are expanded below it.
            for (var parent = node.Parent; parent != null; parent = parent.Parent)
                ancestors.Insert(0, parent);
            foreach (var ancestor in ancestors.Where(a => a.Children.All(c => c.Item.Collapsed)))
                ToggleCollapse(ancestor, false);

            foreach (var item in AllNodes())
                item.Item.Highlighted = item == node;
            _searchItem?.CollapseActionView();
            // Groups are never picked here; in multi-select mode an already checked camera is left
            // checked instead of being toggled off. In cell mode Select ends the activity.
            if (!node.Item.IsSecurityObject && !(node.Item.Checked && _cellPosition < 0))
                Select(node);
            _adapter.NotifyDataSetChanged();
            if (_adapter.IsNodeExists(node, out var index))
                _nodesView.ScrollToPosition(index);
        }

        private void Select(TreeNode<ChannelNodeItem> node)
        {
            if (_cellPosition < 0)
            {
                ToggleSelection(node);
                return;
            }

            // In cell mode only a camera can be returned; tapping a group does nothing here.
            if (node.Item.IsSecurityObject) return;
            var data = new Intent();
            data.PutExtra(EdittedCameraExtraKey, _cellPosition);
            data.PutExtra(NewCameraIdExtraKey, node.Item.Id.ToString());
            SetResult(Result.Ok, data);
            Finish();
        }

        /// <summary>
        /// A group checks all its cameras unless all are checked already, then it unchecks them.
        /// Cameras past the layout's capacity are not checked.
        /// </summary>
        private void ToggleSelection(TreeNode<ChannelNodeItem> node)
        {
            // Cameras include the node itself when it is a camera; Distinct keeps each id at most
            // once.
            var cameras = Cameras(node).Select(n => n.Item.Id).Distinct().ToList();
            // An empty list passes All, so a group with no cameras removes nothing.
            if (cameras.All(_selected.Contains))
            {
                _selected.RemoveAll(cameras.Contains);
            }
            else
            {
                foreach (var camera in cameras.Where(c => !_selected.Contains(c)))
                {
                    // With capacity 4 and [A, B, C] selected, a group with D and E adds D, then
                    // stops at E and shows the toast; E stays unchecked.
                    if (_selected.Count >= _capacity)
                    {
                        Toast.MakeText(this, Strings.AlreadySelected, ToastLength.Short).Show();
                        break;
                    }
                    _selected.Add(camera);
                }
            }

            UpdateChecks();
            _adapter.NotifyDataSetChanged();
        }

        private void ToggleCollapse(TreeNode<ChannelNodeItem> node, bool all)
        {
            var changed = new List<TreeNode<ChannelNodeItem>>();
            // A node without children also passes this test, so it "expands" with no rows
            // inserted.
            if (node.Children.All(c => c.Item.Collapsed))
            {
                Expand(node, all, changed);
                _adapter.InsertNodesBehindNode(node, changed);
            }
            else
            {
                Collapse(node, changed);
                _adapter.RemoveNodesBehindNode(node, changed);
            }

            // Refreshes the toggled row itself, so its collapse icon matches the new state.
            _adapter.UpdateNodes(new List<TreeNode<ChannelNodeItem>> { node });
        }

        private static void Expand(TreeNode<ChannelNodeItem> node, bool all, List<TreeNode<ChannelNodeItem>> shown)
        {
            foreach (var child in node.Children)
            {
                child.Item.Collapsed = false;
                shown.Add(child);
                // Without all, only one level opens; deeper nodes keep their Collapsed flag, which
                // Collapse has set to true.
                if (all) Expand(child, true, shown);
            }
        }

        private static void Collapse(TreeNode<ChannelNodeItem> node, List<TreeNode<ChannelNodeItem>> hidden)
        {
            foreach (var child in node.Children)
            {
                // Only rows that were visible are reported for removal, but the recursion
                // collapses the whole subtree.
                if (!child.Item.Collapsed) hidden.Add(child);
                child.Item.Collapsed = true;
                Collapse(child, hidden);
            }
        }

        private IEnumerable<TreeNode<ChannelNodeItem>> AllNodes() => _roots.SelectMany(Descendants);

        /// <summary>
        /// Pre-order walk that includes the node itself.
        /// </summary>
        private static IEnumerable<TreeNode<ChannelNodeItem>> Descendants(TreeNode<ChannelNodeItem> node) =>
            new[] { node }.Concat(node.Children.SelectMany(Descendants));

        private static IEnumerable<TreeNode<ChannelNodeItem>> Cameras(TreeNode<ChannelNodeItem> node) =>
            Descendants(node).Where(n => !n.Item.IsSecurityObject);

        private void UpdateChecks()
        {
            foreach (var node in AllNodes())
                node.Item.Checked = !node.Item.IsSecurityObject && _selected.Contains(node.Item.Id);
        }

        private void OnSaveMenuItemClicked()
        {
            // With no camera selected no name is asked for and nothing is saved.
            if (!_selected.Any())
            {
                new NoneCameraAddedDialog(this).Show();
                return;
            }

            var dialog = new EnterViewNameDialog(this, _view);
            dialog.OnPositiveButtonClicked += (s, name) => SaveView(name);
            dialog.Show();
        }

        private void SaveView(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                Toast.MakeText(this, Strings.NoViewName, ToastLength.Short).Show();
                return;
            }

            // An existing view is updated in place; otherwise a new view gets a fresh id.
            var view = _view ?? new UserView { Id = Guid.NewGuid() };
            view.Name = name;
            view.GreedView = _gridType;
            // Cells are renumbered from 0 in selection order: [A, B] becomes {0: A, 1: B}, so
            // earlier gaps are not kept.
            view.Dict = _selected.Select((id, i) => new KeyValuePair<int, Guid>(i, id)).ToDictionary(p => p.Key, p => p.Value);
            _repository.Save(view);
            SetResult(Result.Ok);
            Finish();
        }
    }
}
