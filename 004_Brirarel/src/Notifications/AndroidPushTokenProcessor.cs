/*
 * Stores and reads the push token through the shared ApplicationManager.DeviceToken, and reports a
 * token only when it is neither null nor empty.
 */
using Core.PushNotification;
using Manager;

namespace Brirarel.Notifications
{
    public class AndroidPushTokenProcessor : IPushTokenProcessor
    {
        public void SetPushToken(string token)
        {
            ApplicationManager.DeviceToken = token;
        }

        public bool TryGetPushToken(out string deviceToken)
        {
            deviceToken = ApplicationManager.DeviceToken;
            return !string.IsNullOrEmpty(deviceToken);
        }
    }
}
