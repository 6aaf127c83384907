/*
 * Wraps a push token string; IsEmpty is true only for exactly the empty string, so a null token
 * does not count as empty.
 */
namespace Brirarel.Notifications
{
    public class DevicePushToken
    {
        public string Token { get; set; }

        public DevicePushToken()
        {
            Token = string.Empty;
        }

        public DevicePushToken(string token)
        {
            Token = token;
        }

        public bool IsEmpty()
        {
            return Token == string.Empty;
        }
    }
}
