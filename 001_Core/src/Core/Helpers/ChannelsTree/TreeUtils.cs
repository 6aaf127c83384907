/*
 * Turns a security-object hierarchy and a camera list into a forest of TreeNode<ChannelNodeItem>
 * and searches it by name. BuildTree indexes the cameras by id, and AddChildren recurses through
 * the groups, recording each placed channel id in a shared set. BuildTree then appends the cameras
 * no group placed. Add decides whether a node goes under a parent or into the top-level list. Sort
 * reorders every level in place, and SearchByNameAsync walks the forest depth-first on the thread
 * pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Helpers.Helpers;

namespace Core.Helpers.ChannelsTree
{
    public static class TreeUtils
    {
        /// <summary>
        /// Builds the channel tree from the security objects: the root's groups and channels become
        /// the top-level nodes; a channel that is not among the cameras is left out, and a camera the
        /// tree does not hold is added at the top level. Order is the configuration's unless sorted.
        /// </summary>
        public static List<TreeNode<ChannelNodeItem>> BuildTree(XmlSecObjectInfo root, IEnumerable<ICamera> cameras, bool sortAlphabetically)
        {
            var camerasById = new Dictionary<Guid, ICamera>();
            // A repeated camera id keeps the last camera seen.
            foreach (var camera in cameras)
                camerasById[camera.CameraId] = camera;
            var nodes = new List<TreeNode<ChannelNodeItem>>();
            // Filled by AddChildren; a channel listed under two groups appears in both, but is not
            // added again at the top level.
            var placed = new HashSet<Guid>();
            if (root != null)
                AddChildren(nodes, null, root, camerasById, placed);
            foreach (var camera in camerasById.Values.Where(c => !placed.Contains(c.CameraId)))
                nodes.Add(new TreeNode<ChannelNodeItem>(new ChannelNodeItem { Id = camera.CameraId, Name = camera.CameraName }));
            // Sorting runs after the unplaced cameras are appended, so they are ordered together
            // with the groups.
            if (sortAlphabetically)
                Sort(nodes);
            return nodes;
        }

        /// <summary>
        /// Every node of the given trees whose name contains the text, case-insensitively, in
        /// depth-first order.
        /// </summary>
        public static Task<List<TreeNode<ChannelNodeItem>>> SearchByNameAsync(List<TreeNode<ChannelNodeItem>> source, string text, CancellationToken token)
        {
            return Task.Run(() =>
            {
                var results = new List<TreeNode<ChannelNodeItem>>();
                // The roots are pushed in reverse so the first root is popped first.
                var stack = new Stack<TreeNode<ChannelNodeItem>>(Enumerable.Reverse(source));
                while (stack.Count > 0)
                {
                    // Checked once per node; the token given to Task.Run also stops a walk that
                    // has not yet started.
                    token.ThrowIfCancellationRequested();
                    var node = stack.Pop();
                    // Nodes with a null name are skipped; a null search text becomes empty, which
                    // matches every named node.
                    if (node.Item.Name != null && node.Item.Name.IndexOf(text ?? string.Empty, StringComparison.CurrentCultureIgnoreCase) >= 0 && !results.Contains(node))
                        results.Add(node);
                    // Children are pushed last-first so they pop in order, giving a pre-order
                    // walk.
                    for (var i = node.Children.Count - 1; i >= 0; i--)
                        stack.Push(node.Children[i]);
                }
                return results;
            }, token);
        }

        private static void AddChildren(List<TreeNode<ChannelNodeItem>> nodes, TreeNode<ChannelNodeItem> parent, XmlSecObjectInfo info, Dictionary<Guid, ICamera> cameras, HashSet<Guid> placed)
        {
            // At each level the groups come before the channels.
            foreach (var child in info.ChildSecObjects)
            {
                var node = Add(nodes, parent, new ChannelNodeItem { Id = child.Id, Name = child.Name, IsSecurityObject = true });
                AddChildren(node.Children, node, child, cameras, placed);
            }
            // Channel ids without a matching camera are dropped here.
            foreach (var channelId in info.ChildChannels.Where(cameras.ContainsKey))
            {
                Add(nodes, parent, new ChannelNodeItem { Id = channelId, Name = cameras[channelId].CameraName });
                placed.Add(channelId);
            }
        }

        private static TreeNode<ChannelNodeItem> Add(List<TreeNode<ChannelNodeItem>> nodes, TreeNode<ChannelNodeItem> parent, ChannelNodeItem item)
        {
            // A null parent means the top level, so the node goes into the caller's list.
            if (parent != null)
                return parent.AddChild(item);
            var node = new TreeNode<ChannelNodeItem>(item);
            nodes.Add(node);
            return node;
        }

        private static void Sort(List<TreeNode<ChannelNodeItem>> nodes)
        {
            // OrderBy is stable, so equal names keep their configuration order.
            var sorted = nodes.OrderBy(n => n.Item.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
            // Children has no setter, so each list is refilled in place instead of replaced.
            nodes.Clear();
            nodes.AddRange(sorted);
            foreach (var node in nodes)
                Sort(node.Children);
        }
    }
}
