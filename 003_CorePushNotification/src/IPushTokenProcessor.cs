/*
 * Stores a push token and reports whether one is available.
 */
namespace Core.PushNotification
{
    public interface IPushTokenProcessor
	{
		void SetPushToken (string token);
		bool TryGetPushToken(out string deviceToken);
	}
}
