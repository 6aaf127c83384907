/*
 * Holds the string keys used for intent extras. Each key returns its own property name as its
 * text.
 */
namespace Brirarel.Util
{
    public static class IntentExtrasKeys
    {
        public static string PushNotification => "PushNotification";

        public static string Broadcast => "Broadcast";
        public static string ArchiveTime => "ArchiveTime";

        public static string SelectServer => "SelectServer";
        public static string SelectView => "SelectView";
        public static string NavigateToLog => "NavigateToLog";
    }
}
