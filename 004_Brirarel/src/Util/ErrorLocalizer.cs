/*
 * Maps a server connection state to the localized message shown to the user.
 */
using Core.Helpers.Servers;
using static Localization.CustomLocalization;

namespace Brirarel.Util
{
    public static class ErrorLocalizer
    {
        public static string GetConnectErrorDiscription(ServerConnectionState connectionState)
        {
            switch (connectionState)
            {
                case ServerConnectionState.AuthenticationError:
                    return Strings.AuthenticationError;
                case ServerConnectionState.NotConfigured:
                    return Strings.ServerNotConfigured;
                case ServerConnectionState.WrongPort:
                    return Strings.ErrorPort;
                case ServerConnectionState.Forbidden:
                // Forbidden and NotAuthenticated both show the access-denied message.
                case ServerConnectionState.NotAuthenticated:
                    return Strings.AccessDenied;
                case ServerConnectionState.SessionLimitExceeded:
                    return Strings.SessionLimitExcessErrorMsg;
                case ServerConnectionState.SessionTimePeriodBanned:
                    return Strings.SessionTimePeriodBanErrorMsg;
                case ServerConnectionState.ConnectionRefused:
                    return Strings.ConnectionRefusedError;
                case ServerConnectionState.MobileDevicesAreNotAllowed:
                    return Strings.MobileDevicesAreNotAllowedError;
                case ServerConnectionState.ErrorConfigurationParsing:
                    return Strings.ParseConfigurationError;
                case ServerConnectionState.ErrorConfigurationRetreiving:
                    return Strings.RetreiveConfigurationError;
                case ServerConnectionState.UserBlocked:
                    return Strings.UserBlocked;
                case ServerConnectionState.HttpsNotSupport:
                    return Strings.HttpsNotSupported;
                // Any state without its own case, including enum values added later, falls back to
                // the generic connection error message.
                default:
                    return Strings.ConnectionServerError2;
            }
        }
    }
}
