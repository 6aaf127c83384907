/*
 * Raw push payload that converts itself into a notification message.
 */
namespace Core.PushNotification
{
    public interface IRawPushData
	{
		INotificationMessage GetMessage();
	}
}
