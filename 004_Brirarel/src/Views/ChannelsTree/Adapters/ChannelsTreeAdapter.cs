/*
 * Feeds a flat list of channel-tree nodes to a RecyclerView, one row per node, with each row built
 * by ChannelNodeViewHolder. Callers expand and collapse nodes through InsertNodesBehindNode and
 * RemoveNodesBehindNode, which splice children in or out directly after the parent in Items and
 * send the matching range notifications. UpdateNodes only redraws rows that are already present.
 * Clicks raised by each holder are re-raised through the adapter's own events, with the holder
 * passed on as sender. In server view the checkbox is disabled and only the collapse-icon event is
 * wired.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Brirarel.Views.ChannelsTree.ViewHolders;
using Core.Helpers.ChannelsTree;
using EventArgs = System.EventArgs;

namespace Brirarel.Views.ChannelsTree.Adapters
{
    public class ChannelsTreeAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Set once per adapter; OnCreateViewHolder reads it to show or hide the checkbox on every
        /// row.
        /// </summary>
        private readonly bool _showCheckboxes;
        /// <summary>
        /// When true, rows get a disabled checkbox and only collapse-icon clicks are forwarded.
        /// </summary>
        private readonly bool _isServerView;
        /// <summary>
        /// Used only to post list changes and notifications onto the UI thread.
        /// </summary>
        private readonly Activity _activity;

        /// <summary>
        /// Адаптер дерева каналов.
        /// </summary>
        /// <param name="items">Элементы.</param>
        /// <param name="activity">Активность.</param>
        /// <param name="showCheckboxes">Признак отображения чекбокса.</param>
        /// <param name="isServerView">Когда боксы не влияют на выделение, действуют клики</param>
        public ChannelsTreeAdapter(List<TreeNode<ChannelNodeItem>> items, Activity activity, bool showCheckboxes = true, bool isServerView = false)
        {
            // The list is stored by reference, so the insert and remove methods also change the
            // list the caller passed in.
            Items = items;
            _activity = activity;
            _showCheckboxes = showCheckboxes;
            _isServerView = isServerView;
        }

        /// <summary>
        /// Происходит при клике на узел.
        /// </summary>
        public event System.EventHandler NodeClicked;

        /// <summary>
        /// Происходит при длинном клике на узел.
        /// </summary>
        public event System.EventHandler NodeLongClicked;

        /// <summary>
        /// Происходит при клике на чек-бокс в узле.
        /// </summary>
        public event System.EventHandler NodeCheckboxClicked;

        /// <summary>
        /// Происходит при клике на иконку свернуть-развернуть элемент в узле.
        /// </summary>
        public event System.EventHandler CollapseIconClicked;

        /// <summary>
        /// Flat display order of the tree; a node's index in this list is its row position.
        /// </summary>
        public List<TreeNode<ChannelNodeItem>> Items { get; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Any other holder type is left unbound.
            if (!(holder is ChannelNodeViewHolder channelNodeViewHolder))
            {
                return;
            }

            channelNodeViewHolder.UpdateView(Items.ElementAt(position));
            // Re-applied after UpdateView on every bind.
            channelNodeViewHolder.CheckBox.Enabled = !_isServerView;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var channelNodeItemView = new ChannelNodeViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.list_item_node, parent, false));

            channelNodeItemView.CheckBox.Enabled = !_isServerView;
            channelNodeItemView.CheckBox.Visibility = _showCheckboxes ? ViewStates.Visible : ViewStates.Gone;
            channelNodeItemView.CollapseIconClicked += OnCollapseIconClicked;

            // Server view returns here, so NodeClicked, NodeLongClicked and NodeCheckboxClicked
            // never fire for it; only CollapseIconClicked does.
            if (_isServerView)
            {
                return channelNodeItemView;
            }

            channelNodeItemView.ViewClicked += OnViewClicked;
            channelNodeItemView.CheckBoxClicked += OnCheckBoxClicked;
            channelNodeItemView.ViewLongClicked += OnViewLongClicked;

            return channelNodeItemView;
        }

        public override int ItemCount => Items.Count;

        /// <summary>
        /// Обновляет узлы.
        /// </summary>
        /// <param name="nodes">Узлы.</param>
        public void UpdateNodes(List<TreeNode<ChannelNodeItem>> nodes)
        {
            // Posted to the UI thread, where RecyclerView expects change notifications; the loop
            // runs later, not inside this call.
            _activity.RunOnUiThread(() =>
            {
                foreach (var node in nodes)
                {
                    // Nodes absent from Items are skipped; each present node redraws only its own
                    // row.
                    if (IsNodeExists(node, out var index))
                    {
                        NotifyItemChanged(index);
                    }
                }
            });
        }

        /// <summary>
        /// Вставляет дочерние узлы позади текущего.
        /// </summary>
        /// <param name="node">Текущий узел.</param>
        /// <param name="children">Вставляемые узлы.</param>
        public void InsertNodesBehindNode(TreeNode<ChannelNodeItem> node, List<TreeNode<ChannelNodeItem>> children)
        {
            _activity.RunOnUiThread(() =>
            {
                // IndexOf matches by TreeNode equality, and children go in starting right after
                // node. Example: with node at 3 and 2 children, the children fill rows 4 and 5 and
                // the old row 4 moves to 6.
                var index = Items.IndexOf(node);

                Items.InsertRange(index + 1, children);
                NotifyItemRangeInserted(index + 1, children.Count);
            });
        }

        /// <summary>
        /// Удаляет дочерние узлы позади текущего.
        /// </summary>
        /// <param name="node">Текущий узел</param>
        /// <param name="children">Удаляемые узлы.</param>
        public void RemoveNodesBehindNode(TreeNode<ChannelNodeItem> node, List<TreeNode<ChannelNodeItem>> children)
        {
            _activity.RunOnUiThread(() =>
            {
                var index = Items.IndexOf(node);
                // This filters the passed list itself, dropping children that are not shown, so
                // the count below covers only displayed rows; the caller's list is changed as a
                // result.
                children.RemoveAll(c => !Items.Contains(c));
                // Removes the block right after node, sized by the filtered count, so the shown
                // children must sit contiguously behind it. Example: node at 2 with 3 shown
                // children removes rows 3 to 5.
                Items.RemoveRange(index + 1, children.Count);
                NotifyItemRangeRemoved(index + 1, children.Count);
            });
        }

        /// <summary>
        /// Определеяет наличие нужного узла в элементах.
        /// </summary>
        /// <param name="node">Искомый узел.</param>
        /// <param name="index">Индекс искомого узла.</param>
        public bool IsNodeExists(TreeNode<ChannelNodeItem> node, out int index)
        {
            index = Items.IndexOf(node);

            // IndexOf gives -1 when the node is absent, so any index of 0 or more means present.
            return index >= 0;
        }

        private void OnViewClicked(object sender, EventArgs args)
        {
            // sender is the ChannelNodeViewHolder that raised the click, so handlers can read its
            // TreeNode.
            NodeClicked?.Invoke(sender, args);
        }

        private void OnViewLongClicked(object sender, EventArgs args)
        {
            NodeLongClicked?.Invoke(sender, args);
        }

        private void OnCheckBoxClicked(object sender, EventArgs args)
        {
            NodeCheckboxClicked?.Invoke(sender, args);
        }

        private void OnCollapseIconClicked(object sender, EventArgs args)
        {
            CollapseIconClicked?.Invoke(sender, args);
        }
    }
}
