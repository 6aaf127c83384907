/*
 * String keys naming the fields read from a raw push payload.
 */
namespace Core.PushNotification
{
    public static class PushDataKeys
	{
		public const string AppleServise = "aps"; // required by Apple System Logic

		public const string Alert = "alert";
		public const string ServerId = "servId";
		public const string ChannelId = "chId";
		public const string Timestamp = "date";
	}
}
