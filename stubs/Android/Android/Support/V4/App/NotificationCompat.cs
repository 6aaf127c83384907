// Stand-in for Android.Support.V4.App.NotificationCompat: builds an Android.App.Notification from what was set.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityHigh = 1;

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();
            Style style;

            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }

            public Notification Build()
            {
                var n = new Notification
                {
                    ChannelId = notification.ChannelId, ContentIntent = notification.ContentIntent, Defaults = notification.Defaults,
                    Flags = notification.Flags, Icon = notification.Icon, LargeIcon = notification.LargeIcon,
                    Priority = notification.Priority, Vibrate = notification.Vibrate,
                };
                n.Extras.PutAll(notification.Extras);
                style?.Apply(n);
                return n;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.Flags = autoCancel ? notification.Flags | NotificationFlags.AutoCancel : notification.Flags & ~NotificationFlags.AutoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            /// <summary>
            /// Title and text are stored at full length here, while the support library's builder
            /// cuts each to 5120 characters.
            /// </summary>
            public Builder SetContentText(string text) { notification.Extras.PutString(Notification.ExtraText, text); return this; }
            public Builder SetContentTitle(string title) { notification.Extras.PutString(Notification.ExtraTitle, title); return this; }
            public Builder SetDefaults(int defaults) { notification.Defaults = defaults; return this; }
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) { notification.LargeIcon = icon; return this; }
            public Builder SetPriority(int pri) { notification.Priority = pri; return this; }
            public Builder SetSmallIcon(int icon) { notification.Icon = icon; return this; }
            public Builder SetStyle(Style style) { this.style = style; return this; }
            public Builder SetVibrate(long[] pattern) { notification.Vibrate = pattern; return this; }
        }

        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Notification notification);
        }

        public class InboxStyle : Style
        {
            readonly List<string> lines = new List<string>();
            string summary;

            public InboxStyle AddLine(string cs) { lines.Add(cs); return this; }
            public InboxStyle SetSummaryText(string cs) { summary = cs; return this; }

            internal override void Apply(Notification notification)
            {
                notification.Extras.PutStringArray(Notification.ExtraTextLines, lines.ToArray());
                if (summary != null) notification.Extras.PutString(Notification.ExtraSummaryText, summary);
            }
        }
    }
}
