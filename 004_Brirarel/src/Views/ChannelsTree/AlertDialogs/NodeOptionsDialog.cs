/*
 * Builds the options dialog for a tree node: a header with the node's icon and name, and a list of
 * options. Every node gets a Select option at index 0. A node flagged as a security object also
 * gets an expand or collapse option at index 1, chosen from the state of its direct children.
 * Tapping a row raises OptionClicked with the node and the tapped index, so handlers tell options
 * apart by position, not by title.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Brirarel.Util;
using Brirarel.Views.ChannelsTree.Adapters;
using Core.Helpers.ChannelsTree;
using Localization;
using Math = Java.Lang.Math;
using EventArgs = System.EventArgs;

namespace Brirarel.Views.ChannelsTree.AlertDialogs
{
    /// <inheritdoc />
    /// <summary>
    /// Диалог опций узел дерева каналов.
    /// </summary>
    public sealed class NodeOptionsDialog : AlertDialog
    {
        public NodeOptionsDialog(Context context, TreeNode<ChannelNodeItem> node, IWindowManager windowManager)
            : base(context)
        {
            // Select is always first, so Which 0 means select.
            var nodeOptions = new List<TreeNodeDialogItem>
            {
                new TreeNodeDialogItem
                {
                    DrawableResId = Resource.Drawable.select_node_icon,
                    Title = CustomLocalization.Strings.Select2
                }
            };

            var header = CreateHeader(context, node, windowManager);
            SetCustomTitle(header);

            if (node.Item.IsSecurityObject)
            {
                // Checks only direct children; All is true when there are none, so a group with no
                // children offers Expand.
                var allNodesCollapsed = node.Children.All(n => n.Item.Collapsed);
                // If every child is collapsed the option expands; a single open child is enough to
                // show Collapse.
                var title = allNodesCollapsed ? CustomLocalization.Strings.Expand : CustomLocalization.Strings.Collapse;

                nodeOptions.Add(new TreeNodeDialogItem
                {
                    DrawableResId = allNodesCollapsed ? Resource.Drawable.uncollapse_all_node_icon : Resource.Drawable.collapse_all_node_icon,
                    Title = title
                });
            }

            // Inflated with no parent, since SetView attaches it to the dialog.
            var view = LayoutInflater.Inflate(Resource.Layout.dialog_nodeoptions, null);
            var listView = view.FindViewById<ListView>(Resource.Id.listView);
            var adapter = new NodeOptionsDialogAdapter(context, Resource.Layout.list_item_node_options, Resource.Id.text_view1, nodeOptions.ToArray());

            listView.Adapter = adapter;
            // Which is the row position, matching the order in which the options were added above.
            listView.ItemClick += (sender, args) => RaiseOptionClicked(new NodeOptionClickedEventArgs { Node = node, Which = args.Position });

            SetView(view);
        }

        /// <summary>
        /// Происходит при клике на опцию в диалоге.
        /// </summary>
        public event System.EventHandler<NodeOptionClickedEventArgs> OptionClicked;

        private DialogHeaderView CreateHeader(Context context, TreeNode<ChannelNodeItem> node, IWindowManager windowManager)
        {
            var header = new DialogHeaderView(context, windowManager);
            // Group nodes get the parent icon and other nodes the channel icon, as in the tree
            // rows, tinted with the accent color below.
            var icon = node.Item.IsSecurityObject ? ContextCompat.GetDrawable(Context, Resource.Drawable.parent_node_icon) : ContextCompat.GetDrawable(Context, Resource.Drawable.chanel_node_icon);

            AndroidColorUtils.FillDrawableWithColor(icon, ContextCompat.GetColor(Context, Resource.Color.colorAccent));
            header.Icon.SetImageDrawable(icon);
            header.Title.Text = node.Item.Name;

            return header;
        }

        private void RaiseOptionClicked(NodeOptionClickedEventArgs args)
        {
            OptionClicked?.Invoke(this, args);
        }
    }
}
