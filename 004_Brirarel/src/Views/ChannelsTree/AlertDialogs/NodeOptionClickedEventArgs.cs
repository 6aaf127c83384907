/*
 * Event data pairing a channel tree node with the integer Which value.
 */
using System;
using Core.Helpers.ChannelsTree;

namespace Brirarel.Views.ChannelsTree.AlertDialogs
{
    public class NodeOptionClickedEventArgs : EventArgs
    {
        public TreeNode<ChannelNodeItem> Node { get; set; }
        public int Which { get; set; }
    }
}
