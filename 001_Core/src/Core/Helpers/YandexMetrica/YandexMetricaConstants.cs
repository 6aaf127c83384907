/*
 * Holds the analytics action names as Russian text, grouped into rating review, notification log,
 * servers and viewing, and settings. Each constant is the text sent as an event name.
 */
namespace Core.Helpers.YandexMetrica
{
    public static class YandexMetricaConstants
    {
        /// <summary>
        /// The nested class gives callers the form YandexMetricaConstants.Actions.Name. Const
        /// values are copied into each caller when it compiles, so a changed text reaches other
        /// assemblies only after they are rebuilt.
        /// </summary>
        public static class Actions
        {
            // Rating review
            public const string AutoCreateRatingReview = "Приложение открыло пользователю окошко отзывов";
            /// <summary>
            /// Marks the user opening the review window, as opposed to AutoCreateRatingReview,
            /// where the application opens it.
            /// </summary>
            public const string UserCreateRatingReview = "Открыл окошко отзывов";
            /// <summary>
            /// A format string: {0} takes the rating through string.Format, so a rating of 5
            /// replaces the placeholder with 5. The other constants are used as they stand.
            /// </summary>
            public const string UserRatedApplication = "Пользователь поставил приложению оценку {0}";
            public const string UserCloseRate = "Воздержался от оценивания приложения";

            // Logs
            public const string UserOpenedLog = "Открыл журнал уведомлений";
            public const string UserDeletedAllLogs = "Удалил все уведомления из журнала";
            public const string UserOpenedRealtimeFromLogs = "Перешел в реалтайм из журнала уведомлений";
            public const string UserOpenedArchiveFromLogs = "Перешел в архив из журнала уведомлений";

			// Servers
            public const string UserOpenedSettings = "Перешел в настройки";
            /// <summary>
            /// One action name covers both adding and editing a server.
            /// </summary>
            public const string UserFinishedEditingServer = "Добавил/отредактировал сервер";
            public const string UserDeletedServer = "Удалил сервер";
            public const string UserConnectedToServer = "Подключился к серверу";
            public const string UserDisconnectedFromServer = "Отключился от сервера";
            public const string UserChangedView = "Сменил текущий вид";
            public const string UserOpenedFullscreen = "Открыл полноэкранный режим";
            public const string UserMadeScreenshot = "Сделал скриншот потока";
            public const string UserOpenedRealtime = "Перешел в реалтайм";
            public const string UserOpenedArchive = "Перешел в архив";
            public const string UserToggleSound = "Переключил звук";
            public const string UserTogglePtz = "Переключил PTZ";
            public const string UserOpenedMultipicture = "Открыл мультикартинку";
            public const string UserOpenedScrollableMultipicture = "Открыл скроллящуюся мультикартинку";
            public const string UserOpenedViews = "Открыл виды";
            public const string UserOpenedCameras = "Открыл камеры";
            public const string UserOpenedServers = "Открыл сервера";
            public const string UserAddedView = "Добавляет новый вид";
            public const string UserDeletedView = "Удалил вид";
            public const string UserBulkDeletedViews = "Удалил несколько видов";
            /// <summary>
            /// Separate names keep fps changes in the multipicture apart from fps changes in
            /// realtime fullscreen.
            /// </summary>
            public const string UserChangedMultipictureFps = "Изменил ФПС в мультикартинке";
            public const string UserChangedFullscreenFps = "Изменил ФПС в реалтайме";

            // Settings
            public const string UserChoseSettingsReset = "Выбрал сброс настроек";
            public const string UserChangedLanguage = "Изменил язык приложения";
            public const string UserChoseFeedback = "Выбрал обратную связь";
            public const string UserChoseVersion = "Открыл версию приложения";
            public const string UserOpenedAgreement = "Открыл политику конфиденциальности";
            public const string UserLaunchedUserScenario = "Запустил пользовательский сценарий";
        }
    }
}
