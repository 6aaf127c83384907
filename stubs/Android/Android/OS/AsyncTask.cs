// Stand-in for Android.OS.AsyncTask: RunInBackground on the thread pool, OnPostExecute posted to the UI queue.
using System;
using System.Threading.Tasks;

namespace Android.OS
{
    public abstract class AsyncTask : Java.Lang.Object
    {
        volatile bool cancelled;

        public bool IsCancelled => cancelled;

        public Status GetStatus() => CurrentStatus;

        /// <summary>
        /// mayInterruptIfRunning is ignored; Android would interrupt the background thread.
        /// </summary>
        public bool Cancel(bool mayInterruptIfRunning)
        {
            if (CurrentStatus == Status.Finished || cancelled) return false;
            cancelled = true;
            return true;
        }

        internal Status CurrentStatus { get; set; } = Status.Pending;

        public sealed class Status : Java.Lang.Object
        {
            public static readonly Status Pending = new Status("PENDING");
            public static readonly Status Running = new Status("RUNNING");
            public static readonly Status Finished = new Status("FINISHED");
            readonly string name;
            Status(string name) { this.name = name; }
            public override string ToString() => name;
        }
    }

    public abstract class AsyncTask<TParams, TProgress, TResult> : AsyncTask
    {
        protected abstract TResult RunInBackground(params TParams[] @params);
        protected virtual void OnPostExecute(TResult result) { }

        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            if (CurrentStatus != Status.Pending)
                throw new Java.Lang.IllegalStateException("Cannot execute task: the task is " + (CurrentStatus == Status.Running ? "already running." : "finished."));
            CurrentStatus = Status.Running;
            // Runs on the thread pool, so tasks may overlap; Android's Execute runs them one at a
            // time.
            Task.Run(() =>
            {
                TResult result = RunInBackground(@params);
                Standin.Looper.Post(() =>
                {
                    if (!IsCancelled) OnPostExecute(result);
                    CurrentStatus = Status.Finished;
                });
            });
            return this;
        }
    }
}
