/*
 * Reacts to an InstanceID token refresh by asking the shared push service for a new token, which
 * that service then stores.
 */
using Android.App;
using Android.Content;
using Android.Gms.Iid;

namespace Brirarel.Notifications
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
    internal class PushTokenRefreshListenerService : InstanceIDListenerService
    {
        public override void OnTokenRefresh()
        {
            AndroidPushNotificationService.Instance.RequestForDeviceToken();
        }
    }
}
