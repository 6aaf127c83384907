namespace Core.Helpers.Util
{
    /// <summary>
    /// Values 0 to 4 are explicit and the rest continue from there, ConnectionCancelled being 11.
    /// This matches the first twelve values of Core.Helpers.Servers.ServerConnectionState.
    /// </summary>
    public enum ServerConnectionState
    {
        /// <summary>
        /// Запрос успешно выполнен.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Неизвестная ошибка
        /// </summary>
        UnknownError = 1,

        /// <summary>
        /// Ошибка идентификации
        /// </summary>
        AuthenticationError = 2,

        /// <summary>
        /// На указанном сервере нет нужного объекта
        /// </summary>
        ServerNotConfigured = 3,

        /// <summary>
        /// Неверный порт для данного типа авторизации
        /// </summary>
        ErrorPort = 4,

        /// <summary>
        /// В доступе отказано
        /// </summary>
        AccessDenied,

        /// <summary>
        /// Нет прав на запрос
        /// </summary>
        NoRightsToConnect,

        /// <summary>
        /// Достигнут лимит сессий
        /// </summary>
        SessionLimitExcess,

        /// <summary>
        /// Вы забанены в этот период времени
        /// </summary>
        SessionTimePeriodBan,

        /// <summary>
        /// Сервер отказал в доступе
        /// </summary>
        ConnectionRefused,

        /// <summary>
        /// Подключение мобильных устройств запрещено
        /// </summary>
        MobileDevicesAreNotAllowed,

        /// <summary>
        /// Соединение прервано
        /// </summary>
        ConnectionCancelled
    }
}
