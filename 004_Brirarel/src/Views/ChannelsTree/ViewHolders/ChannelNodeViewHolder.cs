/*
 * Holds and fills one row of the channel tree: checkbox, name, node-type icon and collapse icon.
 * UpdateView binds a node, taking a group's checkbox from the checked state of all cameras beneath
 * it and its collapse icon from its direct children. A tap on the row, a long press, a tap on the
 * checkbox and a tap on either icon each become a parameterless event raised with the holder as
 * sender. The adapter forwards these events, and handlers read TreeNode to find the node that was
 * hit.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Util;
using Brirarel.Views.ThreeStateCheckbox;
using Core.Helpers.ChannelsTree;

namespace Brirarel.Views.ChannelsTree.ViewHolders
{
    public class ChannelNodeViewHolder : RecyclerView.ViewHolder
    {
        private readonly Color _iconColor;
        private readonly Color _textColor;
        /// <summary>
        /// Highlighted names use this color; others use _textColor.
        /// </summary>
        private readonly Color _mcOrangeColor;

        public ChannelNodeViewHolder(View itemView) : base(itemView)
        {
            CheckBox = itemView.FindViewById<ThreeStateCheckBox>(Resource.Id.checkBox);
            ChannelNameTextView = itemView.FindViewById<TextView>(Resource.Id.channelNameTextView);
            Container = itemView.FindViewById<LinearLayout>(Resource.Id.container);
            CollapseIconImage = itemView.FindViewById<ImageView>(Resource.Id.collapseIcon);
            ChannelNodeTypeImage = itemView.FindViewById<ImageView>(Resource.Id.channelIcon);
            _iconColor = AndroidColorUtils.GetColorFromResources(itemView.Context, Resource.Color.colorAccent);
            _mcOrangeColor = AndroidColorUtils.GetColorFromResources(itemView.Context, Resource.Color.mcOrangeColor);
            // Captures the layout's default text color before any highlight changes it, so
            // unhighlighted rows can be reset to it on rebind.
            _textColor = AndroidColorUtils.CreateColorFromComponets(ChannelNameTextView.CurrentTextColor);
            ChannelNameTextView.Selected = true;

            itemView.LongClickable = true;
            itemView.Click += ItemViewOnClick;
            itemView.LongClick += ItemViewOnLongClick;
            CheckBox.Click += CheckBoxOnClick;
            CollapseIconImage.Click += CollapseIconImageOnClick;
            // The type icon shares the collapse handler, so tapping either icon raises
            // CollapseIconClicked.
            ChannelNodeTypeImage.Click += CollapseIconImageOnClick;

            CheckBox.SetChecked(false);
        }

        public event System.EventHandler ViewClicked;

        public event System.EventHandler ViewLongClicked;

        public event System.EventHandler CheckBoxClicked;

        public event System.EventHandler CollapseIconClicked;

        /// <summary>
        /// Set by UpdateView; handlers reach it through the sender to find the row's node.
        /// </summary>
        public TreeNode<ChannelNodeItem> TreeNode { get; set; }

        public ThreeStateCheckBox CheckBox { get; }

        public TextView ChannelNameTextView { get; }

        public ImageView CollapseIconImage { get; }

        public ImageView ChannelNodeTypeImage { get; }

        public LinearLayout Container { get; }

        /// <summary>
        /// Обновляет вид.
        /// </summary>
        /// <param name="node">Новый узел.</param>
        public void UpdateView(TreeNode<ChannelNodeItem> node)
        {
            TreeNode = node;
            int collapseIconRes;

            if (node.Item.IsSecurityObject)
            {
                // A group's box follows the cameras beneath it, at every depth.
                var childrens = Cameras(node);

                // All() is true for a group with no cameras, so an empty group shows as checked.
                if (childrens.All(n => n.Item.Checked))
                {
                    CheckBox.SetChecked(true);
                }
                else if (childrens.Any(n => n.Item.Checked))
                {
                    // Partly checked, when some cameras are checked and some are not, for example
                    // 2 of 5.
                    CheckBox.IsIndeterminate = true;
                }
                else
                {
                    CheckBox.SetChecked(false);
                }
            }
            else
            {
                // A camera shows its own flag directly.
                CheckBox.SetChecked(TreeNode.Item.Checked);
            }

            ChannelNameTextView.Text = TreeNode.Item.Name;

            if (TreeNode.Item.IsSecurityObject)
            {
                // Uses direct children only, unlike the checkbox; a group with no children counts
                // as all collapsed.
                collapseIconRes = TreeNode.Children.All(child => child.Item.Collapsed) ? Resource.Drawable.uncollapsed_icon : Resource.Drawable.collapsed_icon;
                ChannelNodeTypeImage.SetImageResource(Resource.Drawable.parent_node_icon);
            }
            else
            {
                // Resource 0 gives cameras no collapse icon.
                collapseIconRes = 0;
                ChannelNodeTypeImage.SetImageResource(Resource.Drawable.chanel_node_icon);
            }

            ChannelNameTextView.SetTextColor(TreeNode.Item.Highlighted ? _mcOrangeColor : _textColor);
            CollapseIconImage.SetImageResource(collapseIconRes);

            // Runs after the images are set, so it tints the drawables just chosen.
            AndroidColorUtils.FillDrawableWithColor(ChannelNodeTypeImage.Drawable, _iconColor);
            AndroidColorUtils.FillDrawableWithColor(CollapseIconImage.Drawable, _iconColor);
        }

        private void ItemViewOnClick(object sender, System.EventArgs eventArgs)
        {
            RaiseViewClicked();
        }

        private void ItemViewOnLongClick(object sender, View.LongClickEventArgs longClickEventArgs)
        {
            RaiseViewLongClicked();
        }

        private void CheckBoxOnClick(object sender, System.EventArgs eventArgs)
        {
            RaiseCheckBoxClicked();
        }

        private void CollapseIconImageOnClick(object sender, System.EventArgs eventArgs)
        {
            RaiseCollapseIconClicked();
        }

        /// <summary>
        /// Recurses through nested groups and returns only non-group nodes, so subgroups add their
        /// cameras but never themselves. Example: a group holding camera A and a subgroup with
        /// cameras B and C yields A, B, C.
        /// </summary>
        private static IEnumerable<TreeNode<ChannelNodeItem>> Cameras(TreeNode<ChannelNodeItem> node) =>
            node.Children.SelectMany(n => n.Item.IsSecurityObject ? Cameras(n) : new[] { n });

        private void RaiseViewClicked()
        {
            ViewClicked?.Invoke(this, System.EventArgs.Empty);
        }

        private void RaiseViewLongClicked()
        {
            ViewLongClicked?.Invoke(this, System.EventArgs.Empty);
        }

        private void RaiseCheckBoxClicked()
        {
            CheckBoxClicked?.Invoke(this, System.EventArgs.Empty);
        }

        private void RaiseCollapseIconClicked()
        {
            CollapseIconClicked?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
