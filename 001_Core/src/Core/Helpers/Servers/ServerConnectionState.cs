namespace Core.Helpers.Servers
{
    // Note: this enum CAN'T contain `None` value, because
    // this is being cast in C++ code
    public enum ServerConnectionState
    {
        /// <summary>
        /// The order sets the numeric values, which native code reads; add values only at the end.
        /// The first twelve match Core.Helpers.Util.ServerConnectionState, from 0 to 11.
        /// </summary>
        Success,
        UnknownError,
        AuthenticationError,
        ServerNotConfigured,
        /// <summary>
        /// The port is wrong for this type of authorization.
        /// </summary>
        ErrorPort, //Неверный порт для данного типа авторизации
        AccessDenied,
        NoRightsToConnect,
        SessionLimitExcess,
        SessionTimePeriodBan,
        ConnectionRefused,
        MobileDevicesAreNotAllowed,
        ConnectionCancelled,
        ConfigurationUploadError,
        RetreiveConfigurationError,
        UserBlocked,
        HttpsNotSupported
    }
}
