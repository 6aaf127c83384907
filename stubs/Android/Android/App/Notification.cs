// Stand-in for Android.App's notifications: Notification, NotificationChannel and NotificationManager. There is no
// status bar; what the app posts is kept in Standin.Notifications for the host to print.
using System;
using Android.OS;

namespace Android.App
{
    public class Notification : Java.Lang.Object
    {
        public const string ExtraText = "android.text";
        public const string ExtraTextLines = "android.textLines";
        public const string ExtraSummaryText = "android.summaryText";
        public const string ExtraTitle = "android.title";

        public string ChannelId { get; internal set; }
        public PendingIntent ContentIntent { get; set; }
        public int Defaults { get; set; }
        public Bundle Extras { get; } = new Bundle();
        public NotificationFlags Flags { get; set; }
        public int Icon { get; set; }
        public Android.Graphics.Bitmap LargeIcon { get; set; }
        public int Priority { get; set; }
        public long[] Vibrate { get; set; }
    }

    [Flags]
    public enum NotificationFlags { ShowLights = 1, OngoingEvent = 2, Insistent = 4, OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
    }

    public sealed class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        NotificationManager() { }

        public void Notify(int id, Notification notification) => Standin.Notifications.Post(id, notification);

        public void Cancel(int id) => Standin.Notifications.Cancel(id);

        public void CreateNotificationChannel(NotificationChannel channel) => Standin.Notifications.AddChannel(channel);

        public NotificationChannel GetNotificationChannel(string channelId) => Standin.Notifications.GetChannel(channelId);
    }
}
