/*
 * An Android service that receives GCM messages and parses each one into a notification. For a
 * valid notification it broadcasts the raw bundle in-app, shows a system notification and stores
 * the message in SQLite. Before parsing it installs localization strings if none are set and hands
 * the config storage the Servers and Views shared preferences. Tapping the notification opens
 * ServerConnectionActivity with server, camera and timestamp extras.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Gms.Gcm;
using Android.OS;
using Android.Support.V4.Content;
using Core.PushNotification;
using Localization;
using Brirarel.Controllers;
using Brirarel.Models;
using Brirarel.Storage;
using Brirarel.Storage.SqLite;
using Brirarel.Util;
using Brirarel.Util.UIHelpers;
using Manager;

namespace Brirarel.Notifications
{
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class PushNotificationsReceiverService : GcmListenerService
    {
        private readonly object _lockObj = new object();
        // Reading Instance creates the singleton if needed, which also registers the receiver for
        // the broadcast sent below.
        private readonly AndroidPushNotificationService _apns = AndroidPushNotificationService.Instance;

        public override void OnMessageReceived(string @from, Bundle data)
        {
            // The lock makes messages handled by this service instance run one at a time.
            lock (_lockObj)
            {
                try
                {
                    // Uses Russian strings when the locale language contains "ru" and English
                    // otherwise; they are installed only if none are set yet.
                    MyLocalizationStrings strings = Resources.Configuration.Locale.Language.Contains("ru")
                        ? new MyLocalizationStrings()
                        : new MyLocalizationStringsEn();
                    if (CustomLocalization.Strings == null)
                    {
                        CustomLocalization.SetStrings(strings);
                    }
                    ApplicationManager.ConfigStorage.SetSharedPreferences(GetSharedPreferences("Servers", FileCreationMode.Private), GetSharedPreferences("Views", FileCreationMode.Private));

                    var serversRepository = new ServersRepository(false);
                    var rawPushData = new AndroidRawPushData(data, serversRepository);
                    INotificationMessage message = rawPushData.GetMessage();
                    
                    // A NullNotificationMessage, or any message that is not an
                    // AndroidNotificationMessage, stops here, so an unknown or disabled server
                    // produces no broadcast, banner or stored row.
                    if (!(message is AndroidNotificationMessage notificationMessage) || notificationMessage.IsEmpty)
                    {
                        return;
                    }
                    
                    // The broadcast carries the original bundle, not the parsed message; the
                    // receiver parses it again with its own repository.
                    var broadcastIntent = new Intent(IntentExtrasKeys.Broadcast);
                    broadcastIntent.PutExtra(IntentExtrasKeys.PushNotification, data);
                    SendBroadcast(broadcastIntent);
                    
                    PushLocalNotification(notificationMessage);

                    SQLiteDatabaseManager.Instance.InsertNotification(this, message);
                }
                catch (System.Exception ex)
                {
                    ApplicationManager.Log.LogError(ex, "1058BBCF-CDE3-4524-9191-E65816B227E0", 
                        "Ошибка при создании баннера уведомления");
                }
            }
        }

        private void PushLocalNotification(AndroidNotificationMessage notificationMessage)
        {
            var manager = (NotificationManager)GetSystemService(NotificationService);

            var pendingIntent = CreateFullscreenIntent(notificationMessage);
            var notification = DesignCreator.CreateLocalNotificationBanner(this, pendingIntent,
                notificationMessage.SenderName, notificationMessage.Body, true);
            // Notification id 0 is reused for every push, so each new banner replaces the previous
            // one.
            manager.Notify(0, notification);
        }

        private PendingIntent CreateFullscreenIntent(AndroidNotificationMessage message)
        {
            var intent = new Intent(this, typeof(ServerConnectionActivity));
            // ServerId holds the value taken from server.FindServ during parsing, and the
            // timestamp travels as its ToBinary long.
            intent.PutExtra(FullscreenActivity.ServerIdBundleKey, message.ServerId.ToString());
            intent.PutExtra(FullscreenActivity.CameraIdBundleKey, message.SubjectId.ToString());
            intent.PutExtra(FullscreenActivity.ArchiveTimestampBundleKey, message.Timestamp.ToBinary());
            // Request code 0 with UpdateCurrent means all banners share one PendingIntent, and its
            // extras are overwritten by the newest message.
            return PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);
        }
    }
}
