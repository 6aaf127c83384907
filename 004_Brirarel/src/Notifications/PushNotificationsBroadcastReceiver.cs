/*
 * Receives the in-app broadcast sent after a push arrives, rebuilds an AndroidRawPushData from its
 * bundle extra, and passes it to OnBroadcastNotificationReceived subscribers.
 */
using System;
using Android.App;
using Android.Content;
using Core.PushNotification;
using Brirarel.Storage;
using Brirarel.Util;
using Manager;

namespace Brirarel.Notifications
{
    public class PushNotificationsBroadcastReceiver : BroadcastReceiver
    {
        private readonly Context _context;
        
        public event Action<IRawPushData> OnBroadcastNotificationReceived;

        public PushNotificationsBroadcastReceiver(Context context)
        {
            _context = context;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            var data = intent.GetBundleExtra(IntentExtrasKeys.PushNotification);
            // A broadcast without the push bundle extra is dropped silently.
            if (data == null)
            {
                return;
            }

            // A new repository is created for each broadcast. A parsing failure shows up as a
            // NullNotificationMessage inside the raw data, not as an exception here.
            var rep = new ServersRepository(false);
            IRawPushData rawData = new AndroidRawPushData(data, rep);
            RaiseBroadcastNotificationReceived(rawData);
        }

        private void RaiseBroadcastNotificationReceived(IRawPushData data)
        {
            OnBroadcastNotificationReceived?.Invoke(data);
        }
    }
}
