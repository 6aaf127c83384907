// Stand-in support (not an Android type): the phone's task of activities. It handles StartActivity(ForResult)
// (Standin.Platform.StartActivityHandler), drives each activity through Android's lifecycle order, delivers results
// to the caller's OnActivityResult when an activity finishes, and lays out the top activity in the display's size.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Standin
{
    public static class ActivityStack
    {
        /// <summary>The id of the action bar's home / up item (android.R.id.home).</summary>
        public const int HomeId = 16908332;
        sealed class Entry { public Activity Activity; public Activity Caller; public int RequestCode; public bool Stopped; }
        static readonly List<Entry> Stack = new List<Entry>();

        /// <summary>Intents for other apps (no activity class of this app: e-mail, viewer ...), as they were started (until the screen prints them).</summary>
        public static readonly List<Intent> ExternalIntents = new List<Intent>();

        public static IReadOnlyList<Activity> Activities => Stack.Select(e => e.Activity).ToList();
        public static Activity Top => Stack.Count > 0 ? Stack[Stack.Count - 1].Activity : null;

        /// <summary>Makes StartActivity / StartActivityForResult of every context go through this stack.</summary>
        public static void Install()
        {
            // A phone's thread pool: the app blocks pool threads on web requests (one-frame requests of many cells at once).
            System.Threading.ThreadPool.GetMinThreads(out var workers, out var io);
            System.Threading.ThreadPool.SetMinThreads(Math.Max(workers, 32), Math.Max(io, 32));
            Platform.StartActivityHandler = (from, intent, requestCode) => Looper.Post(() => Start(from, intent, requestCode));
        }

        /// <summary>Starts an activity of the app (the launcher's way) and returns it once resumed.</summary>
        public static Activity Start(Type activityType, Intent intent = null)
        {
            if (Platform.StartActivityHandler == null) Install();
            var context = Android.App.Application.Context;
            intent ??= new Intent(context, activityType);
            if (intent.Component == null) intent.Component = new ComponentName(context?.PackageName, activityType);
            Activity started = null;
            Looper.Post(() => started = Start(context, intent, -1));
            Looper.RunPending();
            return started;
        }

        static Activity Start(Context from, Intent intent, int requestCode)
        {
            var type = intent.Component?.ComponentType;
            var caller = from as Activity;
            if (type == null)
            {
                lock (ExternalIntents) ExternalIntents.Add(intent);
                if (requestCode >= 0 && caller != null) Looper.Post(() => caller.DispatchResult(requestCode, Result.Canceled, null));
                return null;
            }
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            var previous = Stack.LastOrDefault();
            previous?.Activity.Dispatch(Lifecycle.Pause);
            Stack.Add(new Entry { Activity = activity, Caller = caller, RequestCode = requestCode });
            activity.Dispatch(Lifecycle.Create);
            activity.Dispatch(Lifecycle.Start);
            activity.Dispatch(Lifecycle.PostCreate);
            activity.Dispatch(Lifecycle.Resume);
            LayoutTop();
            if (previous != null && !previous.Activity.IsFinishing) Stop(previous);
            return activity;
        }

        static void Stop(Entry e)
        {
            e.Activity.SaveState(new Bundle());
            e.Activity.Dispatch(Lifecycle.Stop);
            e.Stopped = true;
        }

        /// <summary>Finishes an activity (on the UI queue, as Android does): the one below resumes and gets the result.</summary>
        public static void Finish(Activity activity)
        {
            if (activity.IsFinishing) return;
            activity.IsFinishing = true;
            Looper.Post(() =>
            {
                var entry = Stack.FirstOrDefault(e => e.Activity == activity);
                if (entry == null) return;
                bool wasTop = entry == Stack.Last();
                if (wasTop) activity.Dispatch(Lifecycle.Pause);
                Stack.Remove(entry);
                var next = Stack.LastOrDefault();
                if (wasTop && next != null && next.Stopped)
                {
                    next.Activity.Dispatch(Lifecycle.Restart);
                    next.Activity.Dispatch(Lifecycle.Start);
                    next.Stopped = false;
                }
                if (entry.Caller != null && entry.RequestCode >= 0 && !entry.Caller.IsDestroyed)
                    entry.Caller.DispatchResult(entry.RequestCode, activity.ResultCode, activity.ResultData);
                if (wasTop && next != null) { next.Activity.Dispatch(Lifecycle.Resume); LayoutTop(); }
                if (!entry.Stopped) activity.Dispatch(Lifecycle.Stop);
                activity.Dispatch(Lifecycle.Destroy);
            });
        }

        /// <summary>Destroys an activity and makes it anew with its intent and saved state (a configuration change).</summary>
        public static void Recreate(Activity activity)
        {
            Looper.Post(() =>
            {
                var entry = Stack.FirstOrDefault(e => e.Activity == activity);
                if (entry == null) return;
                var state = new Bundle();
                activity.Dispatch(Lifecycle.Pause);
                activity.SaveState(state);
                activity.Dispatch(Lifecycle.Stop);
                activity.Dispatch(Lifecycle.Destroy);
                var fresh = (Activity)Activator.CreateInstance(activity.GetType(), true);
                fresh.Intent = activity.Intent;
                entry.Activity = fresh;
                fresh.Dispatch(Lifecycle.Create, state);
                fresh.Dispatch(Lifecycle.Start);
                fresh.Dispatch(Lifecycle.Restore, state);
                fresh.Dispatch(Lifecycle.PostCreate, state);
                fresh.Dispatch(Lifecycle.Resume);
                LayoutTop();
            });
        }

        /// <summary>The back key: the top dialog or popup first, else the top activity's OnBackPressed.</summary>
        public static void Back()
        {
            if (UiLog.Popups.Count > 0) UiLog.Popups.Last().Dismiss();
            else if (UiLog.TopDialog != null) UiLog.TopDialog.OnBackPressed();
            else Top?.OnBackPressed();
        }

        /// <summary>Lays out the top activity's views in the display's size and raises global-layout listeners.</summary>
        public static void LayoutTop()
        {
            var top = Top;
            if (top == null || top.IsDestroyed) return;
            var metrics = top.Resources.DisplayMetrics;
            Layouts.Run(top.Window.DecorView, metrics.WidthPixels, metrics.HeightPixels);
        }
    }
}
