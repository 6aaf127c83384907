// Stand-in for Android.App.PendingIntent: an intent kept to be started later (e.g. when the host taps a notification).
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public sealed class PendingIntent : Java.Lang.Object
    {
        static readonly Dictionary<(int, string), PendingIntent> Active = new Dictionary<(int, string), PendingIntent>();

        readonly Context context;
        bool cancelled;

        PendingIntent(Context context, Intent intent) { this.context = context; Intent = intent; }

        /// <summary>The intent this pending intent starts (stand-in: read by the host).</summary>
        internal Intent Intent { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (Active)
            {
                // Matching uses only the request code and the target class, or the action when
                // there is no class; Android also compares data, type and categories, and OneShot
                // is ignored here.
                var key = (requestCode, intent.Component?.ClassName ?? intent.Action);
                if (Active.TryGetValue(key, out var existing) && !existing.cancelled)
                {
                    if ((flags & PendingIntentFlags.CancelCurrent) != 0) existing.Cancel();
                    else
                    {
                        if ((flags & PendingIntentFlags.UpdateCurrent) != 0) existing.Intent = intent;
                        return existing;
                    }
                }
                else if ((flags & PendingIntentFlags.NoCreate) != 0) return null;
                return Active[key] = new PendingIntent(context, intent);
            }
        }

        public void Cancel() { cancelled = true; }

        public void Send()
        {
            if (cancelled) throw new CanceledException();
            Standin.Platform.StartActivityHandler?.Invoke(context, Intent, -1);
        }

        public class CanceledException : Android.Util.AndroidException { }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000 }
}
