/*
 * Thread-safe bounded queue for producers and consumers. Enqueue stores items through the subclass
 * hooks, drops the oldest items once the count exceeds MaxItemsSize and raises overload flags. The
 * Dequeue overloads either take items or hand back a wait handle to block on. All state changes
 * happen under SyncObj, and _wh stays signalled while items may be present and is reset when the
 * queue empties. Overloads are also tallied in static counters and per-group flags shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Common.Util
{
    public abstract class DataQueueBase<T> : IQueueWriter<T>, IQueueReader<T>
    {
        #region Memebers

        /// <summary>
        /// Upper bound on stored items; Enqueue trims back to it after any insertion that exceeds
        /// it.
        /// </summary>
        protected int MaxItemsSize;
        /// <summary>
        /// The default filter refuses items once the count reaches this value; the shorter
        /// constructors pass int.MaxValue.
        /// </summary>
        protected int DenyToEnqueueSize;
        protected object SyncObj = new object();
        protected readonly bool NeedFullDecode;

        /// <summary>
        /// Set by Enqueue and reset by the dequeue methods when they leave the queue empty, so a
        /// wait on it returns when data may be available.
        /// </summary>
        private readonly ManualResetEvent _wh = new ManualResetEvent(false);
        private SynchronizationContext _notifyContext;
        private SendOrPostCallback _notifyHandler;
        private bool _notifyOnlyWhenEmpty;
        private bool _notifyOnlyOnce;
        private bool _notifyWithData;
        private volatile bool _isDisposed;
        private string _groupName;
        private bool _overload;
        private int _enqueuedCnt = 0;
        private int _dequeuedCnt = 0;
        private int _shrinkedCnt = 0;

        /// <summary>
        /// Shared by all queues: one flag per group name, added as false when a queue takes that
        /// name and set to true when any queue in the group drops items.
        /// </summary>
        public static Dictionary<string, bool> GroupOverloadFlags = new Dictionary<string, bool>();

        #endregion

        #region Abstract methods

        protected abstract void _Clear();
        protected abstract bool _Shrink();
        protected abstract void _Enqueue(T data);
        protected abstract int _Count { get; }
        protected abstract T _Dequeue();
        protected abstract void _Dispose();
        #endregion

        #region Properties

        public int MaxSize
        {
            get { return MaxItemsSize; }
            // Lowering the limit trims the oldest items at once, but unlike Enqueue this does not
            // set Overload or add to ShrinkedCnt.
            set
            {
                lock (SyncObj)
                {
                    MaxItemsSize = value;
                    if (_Count > MaxItemsSize)
                        _Shrink();
                }
            }
        }

        /// <summary>
        /// Read without the lock; with the default DenyToEnqueueSize of int.MaxValue it is true for
        /// any count.
        /// </summary>
        public bool CanEnqueue
        {
            get { return _Count < DenyToEnqueueSize; }
        }

        public string GroupName
        {
            get { return _groupName; }
            // Registering the name here lets Enqueue later set its flag by indexer; a null name
            // leaves the queue out of group tracking.
            set
            {
                _groupName = value;
                if (_groupName != null && !GroupOverloadFlags.ContainsKey(_groupName))
                    GroupOverloadFlags.Add(_groupName, false);
            }
        }

        /// <summary>
        /// Set by Enqueue when a shrink dropped items; it stays true until ClearOverloadFlag is
        /// called.
        /// </summary>
        public bool Overload
        {
            get { return _overload; }
        }

        public void ClearOverloadFlag()
        {
            _overload = false;
        }

        public int EnqueuedCnt
        {
            get
            {
                lock (SyncObj)
                {
                    return _enqueuedCnt;
                }
            }
        }

        public int DequeuedCnt
        {
            get
            {
                lock (SyncObj)
                {
                    return _dequeuedCnt;
                }
            }
        }

        public int ShrinkedCnt
        {
            get
            {
                lock (SyncObj)
                {
                    return _shrinkedCnt;
                }
            }
        }

        public void ClearCounters()
        {
            lock (SyncObj)
            {
                _enqueuedCnt = 0;
                _dequeuedCnt = 0;
                _shrinkedCnt = 0;
            }
        }

        #endregion

        protected DataQueueBase(int maxItemsSize, bool needFullDecode, bool isVisualizatorQueue = false)
            : this(maxItemsSize, null, needFullDecode, isVisualizatorQueue)
        {
        }

        protected DataQueueBase(int maxItemsSize, string groupName, bool needFullDecode, bool isVisualizatorQueue = false)
            : this(maxItemsSize, int.MaxValue, groupName, needFullDecode, isVisualizatorQueue)
        {
        }

        protected DataQueueBase(int maxItemsSize, int denyToEnqueueSize, string groupName, bool needFullDecode, bool isVisualizatorQueue = false)
        {
            MaxItemsSize = maxItemsSize;
            DenyToEnqueueSize = denyToEnqueueSize;
            // The GroupName setter runs here, so the group entry exists before the first Enqueue.
            GroupName = groupName;
            NeedFullDecode = needFullDecode;
        }

        public void Clear()
        {
            if(_isDisposed)
                return;
            lock (SyncObj)
            {
                _Clear();
            }
        }


        private bool _isClientServerQueue;
        public bool IsClientServerQueue
        {
            get { return _isClientServerQueue; }
            set { _isClientServerQueue = value; }
        }

        public static int ClientServerOverloadCounter = 0;
        /// <summary>
        /// Each queue records the session in which it last added to the static counter, and it adds
        /// again only after ClearClientServerOverloadCounter moves the session on. Example: in
        /// session 1 a queue overloads three times, but the counter rises from 0 to 1 only once;
        /// after a clear, session 2 lets its next overload count.
        /// </summary>
        private static int clientServerOverloadCounterSession = 1;
        private int clientServerOverloadCounterIncrementedSession = 0;
        public static void ClearClientServerOverloadCounter()
        {
            ClientServerOverloadCounter = 0;
            Interlocked.Increment(ref clientServerOverloadCounterSession);
        }

        private bool _isAnalyserQueue;
        public bool IsAnalyserQueue
        {
            get { return _isAnalyserQueue; }
            set { _isAnalyserQueue = value; }
        }

        public static int AnalyserOverloadCounter = 0;
        private static int analyserOverloadCounterSession = 1;
        /// <summary>
        /// Uses the same per-session scheme as the client-server counter, for queues marked with
        /// IsAnalyserQueue.
        /// </summary>
        private int analyserOverloadCounterIncrementedSession = 0;
        public static void ClearAnalyserOverloadCounter()
        {
            AnalyserOverloadCounter = 0;
            Interlocked.Increment(ref analyserOverloadCounterSession);
        }

        public void Enqueue(T data)
        {
            // Decided under the lock; the static counters are updated after the lock is released.
            bool incrementOverloadCounter = false;
            lock (SyncObj)
            {
                if (_isDisposed)
                    return;

                // Items the filter rejects are dropped with no counter, notification or signal
                // change.
                if (_FilterAllows(data))
                {
                    _Enqueue(data);
                    _enqueuedCnt++;

                    // With onlyWhenEmpty, the callback fires only when this item made the count 1,
                    // that is, when the queue was empty before; otherwise it fires for every
                    // accepted item.
                    if (!_notifyOnlyWhenEmpty || _Count == 1)
                    {
                        if (_notifyContext != null && _notifyHandler != null)
                        {
                            object args = _notifyWithData ? (object)data : null;
                            // Post returns without waiting for the handler; withData passes the
                            // item itself, otherwise null is passed.
                            _notifyContext.Post(_notifyHandler, args);
                            // A one-shot registration is cleared after its first post, so nothing
                            // more is sent until SetNotifyData is called again.
                            if (_notifyOnlyOnce)
                            {
                                _notifyContext = null;
                                _notifyHandler = null;
                                _notifyOnlyOnce = false;
                            }
                        }
                    }

                    if (_Count > MaxItemsSize)
                    {
                        // Example: with a limit of 5 there are six items after insertion; the
                        // shrink drops one, so ShrinkedCnt grows by 6 - 5 = 1.
                        var countBeforeShrink = _Count;
                        if (_Shrink())
                        {
                            _overload = true;
                            incrementOverloadCounter = true;
                            if (_groupName != null)
                                GroupOverloadFlags[_groupName] = true;
                        }
                        _shrinkedCnt += countBeforeShrink - _Count;
                    }
                    _wh.Set();
                }
            }

            if (incrementOverloadCounter)
            {
                if (_isClientServerQueue)
                {
                    if (clientServerOverloadCounterIncrementedSession < clientServerOverloadCounterSession)
                    {
                        Interlocked.Increment(ref ClientServerOverloadCounter);
                        clientServerOverloadCounterIncrementedSession = clientServerOverloadCounterSession;
                    }
                }
                if (_isAnalyserQueue)
                {
                    if (analyserOverloadCounterIncrementedSession < analyserOverloadCounterSession)
                    {
                        Interlocked.Increment(ref AnalyserOverloadCounter);
                        analyserOverloadCounterIncrementedSession = analyserOverloadCounterSession;
                    }

                }
            }

            // Skipped only by the disposed early return; it runs even when the filter rejected the
            // item.
            AfterEnqueue();
        }

        protected virtual void AfterEnqueue()
        {
        }

        /// <summary>
        /// Subclasses can override this to accept or reject items; the default checks only
        /// CanEnqueue.
        /// </summary>
        protected virtual bool _FilterAllows(T data)
        {
            return CanEnqueue;
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public T Dequeue()
        {
            return Dequeue(0);
        }
        /// <summary>
        /// Tries once without blocking; if the queue was empty, it waits up to the timeout on _wh
        /// and tries once more. It returns default(T) if nothing arrives or another consumer takes
        /// the item first. A timeout of 0 only checks the signal, and -1 waits without limit.
        /// </summary>
        public T Dequeue(int millisecondTimeout)
        {
            WaitHandle waitHandle;

            T data = Dequeue(out waitHandle);

            if (waitHandle != null && waitHandle.WaitOne(millisecondTimeout))
                data = Dequeue(out waitHandle);

            return data;
        }

        /// <summary>
        /// Non-blocking core: returns an item with a null handle, or default(T) with _wh when the
        /// queue is empty. After disposal it returns default(T) and a null handle.
        /// </summary>
        public T Dequeue(out WaitHandle waitHandle)
        {
            T data = default(T);
            waitHandle = null;
            
            lock (SyncObj)
            {
                if (_isDisposed)
                {
                    return data;
                }
                if (_Count > 0)
                {
                    data = _Dequeue();
                    _dequeuedCnt++;
                }
                else
                {
                    waitHandle = _wh;
                }

                // Resetting when the last item is taken keeps _wh unsignalled while the queue is
                // empty, so a later wait blocks until the next Enqueue.
                if (_Count == 0)
                {
                    _wh.Reset();
                }
            }

            return data;
        }

        public List<T> DequeueAll()
        {
            return DequeueAll(0);
        }

        public List<T> DequeueAll(int millisecondTimeout)
        {
            WaitHandle waitHandle;

            var list = DequeueAll(out waitHandle);

            if (waitHandle != null && waitHandle.WaitOne(millisecondTimeout))
                list = DequeueAll(out waitHandle);

            return list;
        }

        /// <summary>
        /// Takes every item in FIFO order under a single lock; it returns null rather than an empty
        /// list when the queue is empty or disposed, and hands back _wh only when the queue is
        /// empty.
        /// </summary>
        public List<T> DequeueAll(out WaitHandle waitHandle)
        {
            List<T> list = null;
            waitHandle = null;

            lock (SyncObj)
            {
                if (_isDisposed)
                {
                    return list;
                }
                if (_Count > 0)
                {
                    list = new List<T>();
                }
                else
                {
                    waitHandle = _wh;
                }

                while (_Count > 0)
                {
                    list.Add(_Dequeue());
                    _dequeuedCnt++;
                }

                if (_Count == 0)
                {
                    _wh.Reset();
                }
            }

            return list;
        }

        public WaitHandle GetWaitHandle()
        {
            return _wh;
        }

        public void SetNotifyData(SynchronizationContext context, SendOrPostCallback handler, bool onlyWhenEmpty)
        {
            lock (SyncObj)
            {
                _notifyContext = context;
                _notifyHandler = handler;
                _notifyOnlyWhenEmpty = onlyWhenEmpty;
            }
        }

        public void SetNotifyData(SynchronizationContext context, SendOrPostCallback handler, bool onlyWhenEmpty, bool onlyOnce, bool withData)
        {
            lock (SyncObj)
            {
                _notifyContext = context;
                _notifyHandler = handler;
                _notifyOnlyWhenEmpty = onlyWhenEmpty;
                _notifyOnlyOnce = onlyOnce;
                _notifyWithData = withData;
            }
        }

        public bool HasData
        {
            get { lock (SyncObj) { return _Count > 0; } }
        }

        public int Count
        {
            get
            {
                if (_isDisposed)
                    return 0;
                lock (SyncObj)
                    return _Count;
            }
        }

        public int Capacity
        {
            get { return MaxItemsSize; }
        }

        /// <summary>
        /// Example: with a limit of 10, the count must be 6 or more, since 5 is not greater than
        /// 5.0.
        /// </summary>
        public bool IsFilledMoreThanHalf
        {
            get { return Count > 0.5 * MaxItemsSize; }
        }

        /// <summary>
        /// Marks the queue disposed first so that Enqueue and the dequeue methods return early,
        /// then closes _wh and releases subclass storage; exceptions from _Dispose are logged
        /// instead of thrown.
        /// </summary>
        public void Dispose()
        {
            lock (SyncObj)
            {
                _isDisposed = true;
                _notifyHandler = null;
                _wh.Close();
                try
                {
                    _Dispose();
                }
                catch (Exception e)
                {
                    Manager.ApplicationManager.Log.LogError(e, "87ff0e7f-9604-4153-9cdf-fba1037b2559", " f0c398b6-e48f-4a20-a9a5-e0b66ff13e78");
                }
            }
        }
    }
}
