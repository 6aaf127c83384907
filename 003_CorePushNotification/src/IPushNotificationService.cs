/*
 * Push service contract over a raw payload type: it requests and accepts device tokens, turns
 * payloads into messages and exposes subscription commands.
 */
using System;

namespace Core.PushNotification
{
    public interface IPushNotificationService<RawPushDataTemplate>
	where RawPushDataTemplate : IRawPushData
	{
		event Action<INotificationMessage> PushNotificationReceived;
		PushSubscriptionExecutor SubscriptionExecutor { get; }

		void RequestForDeviceToken ();
		void ProcessDeviceToken (string token);
		void ProcessPushNotificationData (RawPushDataTemplate messageData);
	}
}
