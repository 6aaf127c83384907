// Stand-in support (not an Android type): the one UI thread of the phone that the host plays.
// Handler, Activity.RunOnUiThread, AsyncTask.OnPostExecute and loader callbacks all post here; the host pumps it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Standin
{
    public static class Looper
    {
        class Message { public long Due; public long Seq; public Action Action; public object Token; }

        static readonly object Sync = new object();
        static readonly List<Message> Queue = new List<Message>();
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static long seq;

        /// <summary>The thread that runs the queue (the UI thread); set by the first call of <see cref="RunFor"/>.</summary>
        public static Thread UiThread { get; private set; }

        public static long Now => Clock.ElapsedMilliseconds;

        public static void Post(Action action, long delayMs = 0, object token = null)
        {
            lock (Sync)
            {
                Queue.Add(new Message { Due = Now + Math.Max(0, delayMs), Seq = seq++, Action = action, Token = token });
                Monitor.PulseAll(Sync);
            }
        }

        public static void RemoveAll(object token)
        {
            lock (Sync) Queue.RemoveAll(m => token == null || ReferenceEquals(m.Token, token));
        }

        public static bool IsUiThread => UiThread == null || Thread.CurrentThread == UiThread;

        /// <summary>Runs what is due now and what comes due within <paramref name="ms"/> milliseconds, on the calling thread;
        /// meanwhile that thread's SynchronizationContext posts here, so awaits on the UI thread resume on it (as on Android).</summary>
        public static void RunFor(long ms) => Run(() => Pump(ms));

        /// <summary>Runs an action now as the UI thread runs its work: with the SynchronizationContext that posts here.</summary>
        public static void Run(Action action)
        {
            var outer = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(UiContext.Instance);
            try { action(); } finally { SynchronizationContext.SetSynchronizationContext(outer); }
        }

        sealed class UiContext : SynchronizationContext
        {
            public static readonly UiContext Instance = new UiContext();
            public override void Post(SendOrPostCallback d, object state) => Looper.Post(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        static void Pump(long ms)
        {
            UiThread = Thread.CurrentThread;
            long end = Now + ms;
            while (true)
            {
                Message next = null;
                lock (Sync)
                {
                    Message best = null;
                    foreach (var m in Queue)
                        if (best == null || m.Due < best.Due || (m.Due == best.Due && m.Seq < best.Seq)) best = m;
                    if (best != null && best.Due <= Now) { Queue.Remove(best); next = best; }
                    else
                    {
                        long wait = Math.Min(end, best?.Due ?? end) - Now;
                        if (wait <= 0 && (best == null || best.Due > end)) return;
                        if (wait > 0) Monitor.Wait(Sync, (int)Math.Min(wait, 50));
                        if (Now >= end && (best == null || best.Due > Now)) return;
                    }
                }
                next?.Action();
            }
        }

        /// <summary>Runs everything that is due now.</summary>
        public static void RunPending() => RunFor(0);
    }
}
