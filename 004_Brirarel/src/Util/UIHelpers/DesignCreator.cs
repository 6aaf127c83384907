/*
 * Builds local notification banners and a progress dialog. On Android O and later, a banner uses a
 * default channel that is looked up by the id from resources and created on first use. Every
 * banner auto-cancels and has high priority with the default sound. When decoration is requested
 * and more than one push message is unviewed, it switches to an inbox style that summarizes those
 * messages from PushLogModel.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using System.Linq;
using Core.PushNotification;
using AlertDialog = Android.App.AlertDialog;
using Brirarel.UIControls.Additional;
using Brirarel.Models;
using Brirarel.Controllers;
using Brirarel.Notifications;

namespace Brirarel.Util.UIHelpers
{
    public static class DesignCreator
    {
        public static Notification CreateLocalNotificationBanner(Context context, PendingIntent intent, string notificationTitle, string notificationBody, bool shouldDecorateBanner = false)
        {
            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
            // Stays empty below Android O, where notification channels do not exist.
            var channelId = string.Empty;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                channelId = GetDefaultNotificationChannel(context, notificationManager).Id;
            }
            
            var builder = new NotificationCompat.Builder(context, channelId)
                                .SetContentTitle(notificationTitle)
                                .SetContentText(notificationBody)
                                .SetAutoCancel(true)
                                .SetContentIntent(intent)
                                .SetSmallIcon(Resource.Drawable.ColorNotificationIcon)
                                .SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.ColorNotificationLargeIcon))
                                .SetPriority(NotificationCompat.PriorityHigh)
                                .SetDefaults((int)NotificationDefaults.Sound)
                                .SetVibrate(new long[0]);
            if (!shouldDecorateBanner)
                return builder.Build();

            var unviewedNotificationsAmount = PushLogModel.Instance.Messages.Count(m => !m.IsViewed);
            // A single unviewed message keeps the plain title and body given by the caller.
            if (unviewedNotificationsAmount > 1)
            {
                DecorateBannerWithInboxStyle(builder);
            }

            return builder.Build();
        }

        private static void DecorateBannerWithInboxStyle(NotificationCompat.Builder notificationBuilder)
        {
            var pushLogModel = PushLogModel.Instance;
            var inboxStyle = new NotificationCompat.InboxStyle();
            // A deferred query, so it is re-evaluated at each Count and enumeration below.
            var unviewedMessages = pushLogModel.Messages.Where(message => !message.IsViewed);
            // The content text uses whichever message comes first in Messages, viewed or not. The
            // caller's count check guarantees the list is not empty.
            var lastNotification = pushLogModel.Messages.First();

            notificationBuilder.SetContentTitle(unviewedMessages.Count().ToString() + Localization.CustomLocalization.Strings.NotViewedNotifications);
            notificationBuilder.SetContentText(lastNotification.SenderName + ", " + lastNotification.SubjectName + ": " + lastNotification.Body);

            // With 5 unviewed messages, the first 3 in list order become lines and the summary
            // reads "+2 more". With 2, both become lines and there is no summary.
            var lastThreeNotifications = unviewedMessages;
            if (unviewedMessages.Count() > 3)
            {
                lastThreeNotifications = unviewedMessages.Take(3);
            }

            foreach (var lastThreeNotification in lastThreeNotifications)
            {
                inboxStyle.AddLine(lastThreeNotification.SenderName + ", " + lastThreeNotification.SubjectName + ": " + lastThreeNotification.Body);
            }

            var notificationsAfterTheLastThree = unviewedMessages.Count() - lastThreeNotifications.Count();

            if (notificationsAfterTheLastThree > 0)
            {
                inboxStyle.SetSummaryText($"+{notificationsAfterTheLastThree} more");
            }
            notificationBuilder.SetStyle(inboxStyle);
        }

        private static NotificationChannel GetDefaultNotificationChannel(Context context, NotificationManager notificationManager)
        {
            var channelName = context.GetString(Resource.String.notification_channel_id);
            // Once created, the channel is found here on later calls and reused.
            var notificationChannel = notificationManager.GetNotificationChannel(channelName);

            if (notificationChannel != null)
                return notificationChannel;

            notificationChannel = CreateDefaultNotificationChannel(context, channelName);
            notificationManager.CreateNotificationChannel(notificationChannel);

            return notificationChannel;
        }

        private static NotificationChannel CreateDefaultNotificationChannel(Context context, string channelName)
        {
            var notificationChannelTitle = context.GetString(Resource.String.notification_channel_title);

            return new NotificationChannel(channelName, notificationChannelTitle, NotificationImportance.High);
        }

        public static CustomProgressDialog CreateProgressDialog(Context context, string title, string message)
        {
            var loadingDialog = new CustomProgressDialog(context, title, message);
            loadingDialog.DismissEvent += (o, e) => {};
         
            return loadingDialog;
        }

        private static PendingIntent CreateFullscreenIntent(AndroidNotificationMessage message, Context context)
        {
            // Opens ServerConnectionActivity with the server, camera and archive time, the time
            // stored as DateTime.ToBinary. CancelCurrent replaces any earlier pending intent with
            // request code 0.
            var notificationIntent = new Intent(context, typeof(ServerConnectionActivity));
            notificationIntent.PutExtra(FullscreenActivity.ServerIdBundleKey, message.ServerId.ToString());
            notificationIntent.PutExtra(FullscreenActivity.CameraIdBundleKey, message.SubjectId.ToString());
            notificationIntent.PutExtra(FullscreenActivity.ArchiveTimestampBundleKey, message.Timestamp.ToBinary());
            return PendingIntent.GetActivity(context, 0, notificationIntent, PendingIntentFlags.CancelCurrent);
        }
    }
}
