/*
 * Event data listing the channel tree nodes that changed.
 */
using System.Collections.Generic;
using Core.Helpers.ChannelsTree;

namespace Brirarel.Models
{
	public class TreeNodesChangedEventArgs
	{
		public List<TreeNode<ChannelNodeItem>> ChangedNodes { get; set; }
	}
}
