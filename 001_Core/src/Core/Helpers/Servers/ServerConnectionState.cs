namespace Core.Helpers.Servers
{
    // Note: this enum CAN'T contain `None` value, because
    // this is being cast in C++ code
    public enum ServerConnectionState
    {
        /// <summary>
        /// The order sets the numeric values, which native code reads; add values only at the end.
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
        HttpsNotSupported,
        UnknownRequest,
        ConnectionError,
        Successfully = Success,
        Unknown = UnknownError,
        IncorrectLoginOrPassword = AuthenticationError,
        NotConfigured = ServerNotConfigured, ServerIsNotConfigured = ServerNotConfigured,
        WrongPort = ErrorPort,
        Forbidden = AccessDenied,
        NotAuthenticated = NoRightsToConnect, NotTranscoderUser = NoRightsToConnect,
        SessionLimitExceeded = SessionLimitExcess, SessionLimitReached = SessionLimitExcess,
        SessionTimePeriodBanned = SessionTimePeriodBan, SessionBanned = SessionTimePeriodBan,
        MobilServerOff = MobileDevicesAreNotAllowed,
        ErrorParsingConfiguration = ConfigurationUploadError, ErrorConfigurationParsing = ConfigurationUploadError,
        ErrorDownloadingConfiguration = RetreiveConfigurationError, ErrorConfigurationRetreiving = RetreiveConfigurationError,
        HttpsNotSupport = HttpsNotSupported
    }
}
