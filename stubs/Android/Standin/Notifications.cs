// Stand-in support (not an Android type): the notifications and channels the app posted through NotificationManager,
// for the host to print and the tests to read.
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Standin
{
    public static class Notifications
    {
        static readonly List<(int Id, Notification Notification)> posted = new List<(int, Notification)>();
        static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        /// <summary>The notifications showing now, by id (a later one with the same id replaces the earlier), oldest first.</summary>
        public static IReadOnlyList<(int Id, Notification Notification)> Showing { get { lock (posted) return posted.ToList(); } }

        /// <summary>The title and text of a notification as the status bar would show them.</summary>
        public static string Describe(Notification n) =>
            n.Extras.GetString(Notification.ExtraTitle) + ": " + n.Extras.GetString(Notification.ExtraText) +
            string.Concat((n.Extras.GetStringArray(Notification.ExtraTextLines) ?? new string[0]).Select(l => "\n  " + l)) +
            (n.Extras.GetString(Notification.ExtraSummaryText) is string s ? "\n  " + s : "");

        /// <summary>Taps a notification: starts its content intent, and removes it when it cancels itself.</summary>
        public static void Tap(int id)
        {
            Notification n;
            lock (posted) n = posted.FirstOrDefault(p => p.Id == id).Notification;
            if (n == null) return;
            if ((n.Flags & NotificationFlags.AutoCancel) != 0) Cancel(id);
            n.ContentIntent?.Send();
        }

        internal static void Post(int id, Notification notification)
        {
            lock (posted)
            {
                posted.RemoveAll(p => p.Id == id);
                posted.Add((id, notification));
            }
        }

        internal static void Cancel(int id) { lock (posted) posted.RemoveAll(p => p.Id == id); }

        internal static void AddChannel(NotificationChannel channel) { lock (channels) if (!channels.ContainsKey(channel.Id)) channels[channel.Id] = channel; }

        internal static NotificationChannel GetChannel(string id) { lock (channels) return channels.TryGetValue(id, out var c) ? c : null; }
    }
}
