using System;

namespace Core.Helpers.Util
{
    public interface IThreadPool
    {
        /// <summary>
        /// Queues the user work item.
        /// </summary>
        /// <param name="callback">
        /// The delegate to invoke when the thread in the thread pool picks up the work item.
        /// </param>
        /// <param name="state">The object that is passed to the delegate when serviced from the thread pool.</param>
        void QueueUserWorkItem(Action<object> callback, object state);
    }
}
