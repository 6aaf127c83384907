/*
 * Key names for fields in push data: initiator, server and channel ids, channel name, message
 * text, and date-time.
 */
namespace Brirarel.Notifications
{
	public static class AndroidPushDataKeys
	{
		public const string InitiatorName = "InitiatorName";
		public const string ServerId = "ServerId";
		public const string ChannelId = "ChannelId";
		public const string MessageText = "MessageText";		
		public const string ChannelName = "ChannelName";
		public const string DateTime = "DateTime";
	}
}
