/*
 * Concrete FIFO storage for DataQueueBase backed by a Queue<T>; the base class takes SyncObj
 * before calling these underscore hooks, so none of them lock on their own.
 */
using System.Collections.Generic;

namespace Common.Util
{
    public class DataQueue<T> : DataQueueBase<T>
    {
        protected Queue<T> Items;

        public DataQueue(int maxItemsSize, bool needFullDecode = false, bool isVisualizatorQueue = false):
            this(maxItemsSize, null, needFullDecode, isVisualizatorQueue)
        {
        }

        public DataQueue(int maxItemsSize, string groupName, bool needFullDecode = false, bool isVisualizatorQueue = false):
            this(maxItemsSize, int.MaxValue, groupName, needFullDecode, isVisualizatorQueue)
        {
        }

        public DataQueue(int maxItemsSize, int denyToEnqueueSize, string groupName, bool needFullDecode = false, bool isVisualizatorQueue = false)
            : base(maxItemsSize, denyToEnqueueSize, groupName, needFullDecode, isVisualizatorQueue)
        {
            // Initial capacity is twice the limit, which covers the one extra item Enqueue stores
            // before it shrinks.
            Items = new Queue<T>(maxItemsSize * 2);
        }

        protected override void _Clear()
        {
            Items.Clear();
        }

        /// <summary>
        /// Drops the oldest items until at most MaxItemsSize remain and reports whether any were
        /// dropped. Example: a limit of 3 with 5 items removes the first 2 and returns true.
        /// </summary>
        protected override bool _Shrink()
        {
            var overload = false;

            while (Items.Count > MaxItemsSize)
            {
                Items.Dequeue();
                overload = true;
            }

            return overload;
        }

        protected override void _Enqueue(T data)
        {
            Items.Enqueue(data);
        }

        protected override T _Dequeue()
        {
            return Items.Dequeue();
        }

        /// <summary>
        /// Reads 0 once _Dispose has set Items to null.
        /// </summary>
        protected override int _Count => Items?.Count ?? 0;

        protected override void _Dispose()
        {
            Items = null;
        }

        /// <summary>
        /// Counts matching items under the queue lock without removing any; returns 0 after
        /// disposal.
        /// </summary>
        public int PositiveConditionCount(System.Func<T, bool> predicate)
        {
            lock (SyncObj)
            {
                int count = 0;
                if (Items != null)
                {
                    foreach (T item in Items)
                    {
                        if (predicate(item))
                            count++;
                    }
                }

                return count;
            }
        }
    }
}
