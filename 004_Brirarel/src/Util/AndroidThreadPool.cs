/*
 * Implements IThreadPool by queueing each callback with its state on the .NET thread pool.
 */
using System;
using System.Threading;
using Core.Helpers.Util;

namespace Brirarel.Util
{
    public class AndroidThreadPool : IThreadPool
    {
        public void QueueUserWorkItem(Action<object> callback, object state)
        {
            ThreadPool.QueueUserWorkItem(s => callback(s), state);
        }
    }
}
