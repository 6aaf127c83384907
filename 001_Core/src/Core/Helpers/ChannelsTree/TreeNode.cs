/*
 * A generic tree node that owns its children list and knows its parent. AddChild is the one way to
 * link a node, because Parent has a private setter; a node built directly with the constructor is
 * a root.
 */
using System.Collections.Generic;

namespace Core.Helpers.ChannelsTree
{
    public class TreeNode<T>
    {
        public TreeNode(T item)
        {
            Item = item;
        }

        public T Item { get; }
        public TreeNode<T> Parent { get; private set; }
        public List<TreeNode<T>> Children { get; } = new List<TreeNode<T>>();

        public TreeNode<T> AddChild(T item)
        {
            // Only the constructing node can set Parent, so the parent and Children lists stay
            // consistent.
            var child = new TreeNode<T>(item) { Parent = this };
            Children.Add(child);
            return child;
        }

        /// <summary>
        /// Number of ancestors: 0 for a top-level node.
        /// </summary>
        public int CalculateDepth()
        {
            var depth = 0;
            // Example: a root's grandchild walks two links and returns 2.
            for (var node = Parent; node != null; node = node.Parent)
                depth++;
            return depth;
        }
    }
}
