/*
 * Supplies every piece of Russian user-interface text for the app through one class of read-only
 * virtual string properties. Each getter either returns a literal or builds its text at access
 * time from other members, mainly ApplicationName, so a derived class that overrides one property
 * also changes every message composed from it. Fragments with leading or trailing spaces, or with
 * line breaks, are meant to be joined with runtime values or with each other. The class holds no
 * fields or state, so members can be read in any order and as often as needed.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.Views;
using System.IO;
using System.Net.Http;
using Android.Support.V7.App;
using System.Xml.Linq;
using Android.Preferences;
using Android.Graphics;
using Android.Runtime;
using Android.Hardware;
using Android.Database;
using Android.Views.InputMethods;
using Android.Net.Wifi;
using System.Security.Cryptography;
using Android.Support.V4.Content;
using Android.Support.Design.Widget;

namespace Localization
{
    /// <summary>
    /// Each member is a virtual get-only property. A derived language class can override any subset
    /// and inherits the Russian text for the rest. Because calls go through virtual dispatch, a
    /// composed member such as Version or DemoServerName always uses the most derived override of
    /// the parts it reads, even when the composed member itself is not overridden.
    /// </summary>
    public class MyLocalizationStrings
    {
        /// <summary>
        /// Short code for the language this instance speaks. It is kept apart from the display
        /// names Russian, English and Polish, so comparisons against it do not depend on how a
        /// language name is spelled on screen.
        /// </summary>
        public virtual string Language { get { return "Ru"; } }
        /// <summary>
        /// Returned as is in every language. About a dozen members splice it into longer messages,
        /// including DemoServerName, EmailTheme, the ConnectionServerError family, ErrorPort,
        /// AgreementTitle, Slogan, LikeMc and RateAppDescription. Overriding this one property
        /// renames the product in all of them at once.
        /// </summary>
        public virtual string ApplicationName { get{ return "Lornelio Cloud"; } }  
        public virtual string Screenshot { get{ return "Скриншот"; } }  
        /// <summary>
        /// Built on each read from ApplicationName plus the suffix " демо", so it follows any
        /// override of ApplicationName, for example "X" gives "X демо".
        /// </summary>
        public virtual string DemoServerName { get{ return ApplicationName + " демо"; } }  
        public virtual string SelectionDate { get{ return "Выбор даты"; } }  
        public virtual string SelectionTime { get{ return "Выбор времени"; } }  
        public virtual string SelectionSpeed { get{ return "Выбор скорости"; } }  
        /// <summary>
        /// Composed as PrefVersionTitle + ": " + PrefVersionNumber, so overriding either part
        /// changes this text too. With the values below it reads "Версия: " followed by the number
        /// string.
        /// </summary>
        public virtual string Version { get{ return PrefVersionTitle + ": " + PrefVersionNumber; } }
        /// <summary>
        /// Message telling the user to restart the app after choosing another language. Switching
        /// the language object alone does not refresh text already on screen.
        /// </summary>
        public virtual string ResetLanguage { get { return "Для изменения языка интерфейса перезапустите приложение"; } }  
        // P.T.Z.
        public virtual string NotRotate { get{ return "Поворот видео не поддерживается при воспроизведении H.264"; } }
        /// <summary>
        /// Shown while the camera's PTZ capabilities are being queried. NoPTZ on the next line is
        /// the text for when that query fails.
        /// </summary>
        public virtual string RequestPTZ { get{ return "Идет опрос PTZ возможностей камеры"; } }
        public virtual string NoPTZ { get{ return "PTZ возможности камеры не получены"; } }
        public virtual string Autofocus { get{ return "Автофокус"; } }
        public virtual string FocusNearTitle { get{ return "Фокус: ближе"; } }
        public virtual string FocusFarTitle { get{ return "Фокус: дальше"; } }
        public virtual string UnknownServerName { get{ return "Неизвестный сервер"; } }
        //PTZ
        public virtual string Ptz { get{ return "PTZ"; } }
        public virtual string MoveToShort { get { return "Центрирование"; } }
        /// <summary>
        /// Ends with a space because it is written to be followed by Activate or Deactivate, giving
        /// "Функция центрирования активирована" or "Функция центрирования деактивирована".
        /// </summary>
        public virtual string MoveTo { get{ return "Функция центрирования "; } }
        public virtual string Home { get{ return "Домашнее положение"; } }
        /// <summary>
        /// Lower-case participle with no leading space, meant to follow MoveTo (which already ends
        /// in a space) rather than to stand alone.
        /// </summary>
        public virtual string Activate { get{ return "активирована"; } }
        public virtual string Deactivate { get{ return "деактивирована"; } }
        public virtual string FocusNear { get{ return "Фокусирование на ближних объектах"; } }
        public virtual string FocusFar { get{ return "Фокусирование на дальних объектах"; } }
        public virtual string Presets { get{ return "Пресеты"; } }
        /// <summary>
        /// Trailing space lets a preset or action name be appended directly, for example Execute +
        /// "Пресет 1" reads "Выполняется Пресет 1".
        /// </summary>
        public virtual string Execute { get{ return "Выполняется "; } }
        // O NAS
        public virtual string TechnicalSupport { get{ return "Обратная связь (e-mail)"; } }
        public virtual string TechnicalSupportRequest { get{ return "E-mail в тех поддержку"; } }
        /// <summary>
        /// Subject line for the support e-mail, built from ApplicationName, so it follows any
        /// override of that name. GoodMorning, HelpToSolveProblem and AppropriateSuggestion below
        /// are separate lines of the body template.
        /// </summary>
        public virtual string EmailTheme { get{ return ApplicationName + " Android. Обращение в тех поддержку"; } }
        public virtual string GoodMorning { get{ return "Добрый день!"; } }
        public virtual string HelpToSolveProblem { get{ return "Прошу помочь в решении следующей проблемы:"; } }
        public virtual string AppropriateSuggestion { get{ return "Также хочу высказать пожелания:"; } }
        /// <summary>
        /// Returns only a city name, with no surrounding wording. Whatever code displays it
        /// supplies the context.
        /// </summary>
        public virtual string Perm { get { return "Пермь"; } }
        //single frame
        public virtual string PlayArchive { get{ return "Воспроизведение архива "; } }
        public virtual string Forward { get{ return "вперед"; } }
        public virtual string Backward { get{ return "назад"; } }
        /// <summary>
        /// Starts with a comma and a space so it can be appended straight after Forward or Backward
        /// without adding punctuation.
        /// </summary>
        public virtual string Speed { get{ return ", скорость "; } }
        /// <summary>
        /// Multiplier suffix placed after a numeric speed value, for example 2 + X gives "2x".
        /// </summary>
        public virtual string X { get { return "x"; } }
        public virtual string Archive { get{ return "Архив:"; } }
        public virtual string ArchiveMenu { get{ return "Архив"; } }
        public virtual string HideBar { get{ return "Полноэкранный режим"; } }
        //single frame actions bar
        public virtual string Moskow { get{ return "Москва"; } }
        public virtual string SoundOn { get{ return "Включить звук"; } }
        public virtual string SoundOff { get{ return "Отключить звук"; } }
        public virtual string MultiPicture { get{ return "Мультикартинка"; } }
        public virtual string Novosibirsk { get { return "Новосибирск"; } }
        // servers and messages
        public virtual string ServerAdd { get{ return "Добавить сервер"; } }
        public virtual string ServerDefaultName { get { return "Видеосистема #1"; } }
        public virtual string ChangeServer { get{ return "Изменение сервера"; } }
        public virtual string ServerAddition { get{ return "Добавление сервера"; } }
        public virtual string ServerInfo { get{ return "Информация о сервере:"; } }
        public virtual string ServerName { get{ return "Имя сервера"; } }  
        public virtual string InputServerName { get{ return "Введите имя сервера"; } } 
        public virtual string Address { get{ return "Адрес"; } }  
        public virtual string InputServerAddress { get{ return "Введите адрес сервера"; } } 
        public virtual string Port { get{ return "Порт"; } }  
        public virtual string InputServerPort { get{ return "Введите порт"; } }  
        public virtual string UserInfo { get{ return "Информация о пользователе:"; } }  
        public virtual string Login { get{ return "Логин"; } }  
        public virtual string InputUserLogin { get{ return "Введите имя"; } }  
        public virtual string Password { get{ return "Пароль"; } }  
        public virtual string InputUserPassword { get{ return "Введите пароль"; } }  
        public virtual string ConnectingServer { get{ return "Подключение к серверу"; } }  
        /// <summary>
        /// Begins with Environment.NewLine, so appending it to another message puts the long-press
        /// hint on a line of its own.
        /// </summary>
        public virtual string LongPress { get{ return System.Environment.NewLine + "Для редактирования сервера используйте долгое нажатие"; } }  
        /// <summary>
        /// Three-line variant of the connection error. Environment.NewLine splits it after
        /// "отсутствует" and after "сетевое соединение.", and it ends with the same long-press hint
        /// that LongPress carries.
        /// </summary>
        public virtual string ConnectionServerErrorLong { get{ return "Cервер " + ApplicationName + " недоступен или отсутствует" + System.Environment.NewLine + "сетевое соединение." + System.Environment.NewLine  + "Для редактирования сервера используйте долгое нажатие"; } }  
        /// <summary>
        /// Unlike ConnectionServerError2 and ConnectionServerErrorShot, this version ends with a
        /// confirmation question. It suits a dialog that still offers to add the unreachable
        /// server.
        /// </summary>
        public virtual string ConnectionServerError { get{ return "Сервер " + ApplicationName + " недоступен или отсутствует сетевое соединение. Вы уверены что хотите добавить сервер ?"; } }  
        /// <summary>
        /// Same text as ConnectionServerErrorShot. Both are separate members, so a language
        /// override can word them differently.
        /// </summary>
        public virtual string ConnectionServerError2 { get{ return "Сервер " + ApplicationName + " недоступен или отсутствует сетевое соединение."; } }  
        /// <summary>
        /// Edit-flow counterpart of ConnectionServerError. It asks for confirmation before changing
        /// the stored data of a server that could not be reached.
        /// </summary>
        public virtual string EditingServerError { get{ return "Cервер " + ApplicationName + " недоступен или отсутствует сетевое соединение. Вы уверены что хотите изменить данные ?"; } }  
        public virtual string ConnectionServerErrorShot { get{ return "Сервер " + ApplicationName + " недоступен или отсутствует сетевое соединение."; } }  
        public virtual string CameraNotFound { get{ return "Запрашиваемый канал не найден."; } }  
        /// <summary>
        /// Starts with a space so it can follow a sentence that ends in a full stop. It repeats the
        /// question part of ConnectionServerError on its own.
        /// </summary>
        public virtual string AddServerQuestion { get{ return " Вы уверены что хотите добавить сервер ?"; } }  
        public virtual string EditServerQuestion { get{ return " Вы уверены что хотите изменить данные ?"; } }  
        /// <summary>
        /// Trailing space leaves room for the server name, for example "Вы хотите удалить сервер
        /// Видеосистема #1".
        /// </summary>
        public virtual string RemoveServer { get{ return "Вы хотите удалить сервер "; } }  
        public virtual string Info { get{ return "Инфо"; } }  
        /// <summary>
        /// Hint shown after the first Back press, asking the user to press Back again to leave the
        /// app.
        /// </summary>
        public virtual string GoBack { get{ return "Нажмите еще раз Назад, чтобы выйти из приложения"; } }  
        public virtual string Exit { get{ return "Выход"; } }  
        //grid
        public virtual string Cameras15 { get{ return "15 камер"; } }  
        public virtual string Cameras8 { get{ return "8 камер"; } }  
        public virtual string Cameras6 { get{ return "6 камер"; } }  
        public virtual string Cameras4 { get{ return "4 камеры"; } }  
        public virtual string Cameras2 { get{ return "2 камеры"; } }  
        public virtual string Cameras1 { get{ return "1 камера"; } }  
        public virtual string SelectGrid { get{ return "Выберите cетку:"; } }  
        public virtual string SelectionGrid { get{ return "Выбор сетки"; } }  
        public virtual string Views { get{ return "Виды"; } }  
        public virtual string NewView { get{ return "Мой вид"; } }  
        public virtual string Lock { get{ return "Заблокировано"; } }  
        public virtual string RemoveView { get{ return "Вы хотите удалить вид "; } }  
        public virtual string ConnectToServer { get{ return "Подключитесь к серверу"; } }  
        public virtual string NoCamerasInView { get{ return "В выбранном виде нет ни одной камеры. Хотите заполнить вид ?"; } }  
        public virtual string View1 { get{ return "Вид 1"; } }  
        public virtual string View2 { get{ return "Вид 2"; } }  
        public virtual string View3 { get{ return "Вид 3"; } }  
        public virtual string InputViewName { get{ return "Введите имя вида"; } }  
        public virtual string ViewMenu { get{ return "Меню вида"; } }  
        public virtual string AddView { get{ return "Добавить вид"; } }  
        public virtual string AddCamera { get{ return "Добавить камеру"; } }  
        public virtual string MyView { get{ return "Мой вид "; } }  
        public virtual string NoViewName { get{ return "Вы не ввели имя вида"; } }  
        public virtual string NoCamerasAdd { get{ return "Вы не добавили ни одной камеры"; } }  
        /// <summary>
        /// First half of a limit message. A number goes between this fragment and AddCameraError2,
        /// for example 4 gives "Для данной сетки нельзя выбрать больше 4 камер".
        /// </summary>
        public virtual string AddCameraError1 { get{ return "Для данной сетки нельзя выбрать больше "; } }  
        /// <summary>
        /// Leading space separates it from the number placed before it. It always uses the form
        /// "камер", which fits counts like 4, 6, 8 and 15 after "больше", since that word takes the
        /// genitive plural.
        /// </summary>
        public virtual string AddCameraError2 { get{ return " камер"; } }  
        public virtual string PreView { get{ return "Предпросмотр"; } }  
        public virtual string See { get{ return "Просмотреть"; } }  
        //ngm1.2
        public virtual string NoRightsToConnect { get{ return "У данного пользователя нет прав для подключения к серверу."; } }  
        /// <summary>
        /// Tells the user to connect through the server's own port. ApplicationName is spliced in
        /// so the product name matches any override.
        /// </summary>
        public virtual string ErrorPort { get{ return "Для подключения необходимо использовать порт " + ApplicationName + " сервера."; } }  
        public virtual string AccessDenied { get{ return "Доступ запрещен."; } }  
        public virtual string ServerNotConfigured { get{ return "Сервер не сконфигурирован."; } } 
        // settings
        public virtual string Notification { get{ return "Уведомление"; } }  
        public virtual string Warning { get{ return "Предупреждение"; } }  
        /// <summary>
        /// Ends with a space so an error code or detail can follow directly on the same line.
        /// </summary>
        public virtual string Error { get{ return "Ошибка "; } }  
        public virtual string AuthenticationError { get{ return "Ошибка аутентификации."; } }  
        public virtual string SessionLimitExcessErrorMsg { get{ return "Превышен лимит одновременных подключений."; } }  
        public virtual string SessionTimePeriodBanErrorMsg { get{ return "Пользователю запрещен вход в данный период времени."; } }  
        public virtual string InputError { get{ return "Ошибка ввода"; } }  
        public virtual string InputIncorrect { get{ return "Ввод некорректных данных"; } }  
        public virtual string InputFps { get{ return "Введите корректное число"; } }  
        public virtual string PleaseWait { get{ return "Пожалуйста, подождите"; } }  
        /// <summary>
        /// Split onto two lines with Environment.NewLine, producing "Отсутствует" above
        /// "соединение". This fits a narrow overlay on a video cell, as do LastFrame and
        /// NoAuthorization.
        /// </summary>
        public virtual string NoConnect { get{ return "Отсутствует" + System.Environment.NewLine + "соединение"; } }  
        /// <summary>
        /// Trailing full stop and space allow a server-supplied reason to be appended directly.
        /// </summary>
        public virtual string ConnectionRefusedError { get{ return "В соединении отказано. "; } }  
        public virtual string GpuAcceleration { get{ return "Использовать кодек Н.264"; } }  
        public virtual string GpuAccelerationSummary { get{ return "Использование кодека Н.264 при отображении видео"; } }  
        public virtual string SaveChanges { get{ return "Сохранить изменения"; } }  
        public virtual string Image { get{ return "Изображение"; } }  
        public virtual string Automatic { get{ return "Автоматическая"; } }  
        public virtual string Portrait { get{ return "Портретная"; } }  
        public virtual string Landscape { get{ return "Пейзажная"; } }  
        public virtual string Orientation { get{ return "Ориентация"; } }  
        public virtual string SetOrientation { get{ return "Выберите ориентацию"; } }  
        public virtual string SetInterfaceOrientation { get{ return "Установка ориентации интерфейса"; } }  
        public virtual string Other { get{ return "Прочее"; } }  
        public virtual string MyLocalization { get{ return "Локализация"; } }  
        public virtual string Reset { get{ return "Сброс настроек"; } }  
        public virtual string ResetDialog { get{ return "Вы действительно хотите произвести сброс всех настроек ?"; } }  
        public virtual string ResetSummary { get{ return "Сброс всех пользовательских настроек и восстановление параметров по умолчанию"; } }  
        // menu 
        public virtual string Settings { get{ return "Настройки"; } }  
        public virtual string Servers { get{ return "Серверы"; } }  
        public virtual string Name { get{ return "Название "; } }  
        public virtual string Options { get{ return "Опции"; } }  
        public virtual string CameraNotSelected { get{ return "Камера не выбрана"; } }  
        public virtual string About { get{ return "О программе"; } }  
        public virtual string FullScreen { get{ return "Полный экран"; } }  
        public virtual string FullScreenSummary { get{ return "Скрытие панели статуса при отображении видео"; } }  
        public virtual string Proportion { get{ return "Пропорции"; } }  
        public virtual string FrameProportion { get{ return "Пропорции видеокадров"; } }  
        public virtual string SetProportionMode { get{ return "Выберите режим сохранения пропорций"; } }  
        public virtual string Auto { get{ return "Автоматически"; } }  
        public virtual string Save { get{ return "Сохранять"; } }  
        public virtual string NotSave { get{ return "Растягивать"; } }  
        public virtual string NotSleep { get{ return "Запрет cна"; } }  
        public virtual string NotSleepLong { get{ return "Запрет спящего режима"; } }  
        public virtual string NotSleepSummary { get{ return "Отключение экрана не выполняется. Предупреждение: интенсивное использование батареи"; } }  
        public virtual string Fps { get{ return "Частота кадров"; } }  
        public virtual string FpsSummary { get{ return "Количество сменяемых кадров за единицу времени"; } }  
        /// <summary>
        /// The range 1–30 is part of the displayed title only. Nothing in this class checks or
        /// enforces it, and FpsTitleMulti below shows a smaller range of 1–10 for multi-picture
        /// mode.
        /// </summary>
        public virtual string FpsTitle { get{ return "Кадров в секунду (1-30)"; } }  
        /// <summary>
        /// Multi-picture counterpart of FpsTitle. Its range text must stay in step with whatever
        /// limit the input check actually applies.
        /// </summary>
        public virtual string FpsTitleMulti { get{ return "Кадров в секунду (1-10)"; } }  
        public virtual string Ok { get{ return "OK"; } }  
        public virtual string Cancel { get{ return "Отмена"; } }  
        public virtual string Edit { get{ return "Изменить"; } }  
        public virtual string Connect { get{ return "Подключить"; } }  
        public virtual string Disconnect { get{ return "Отключить"; } }  
        public virtual string Remove { get{ return "Удалить"; } }  
        public virtual string Back { get{ return "Назад"; } }  
        // archive
        public virtual string StopArchive { get{ return "Воспроизведение архива остановлено"; } }  
        /// <summary>
        /// Speed labels for the archive player. The *Short members give compact labels, while
        /// Speed05, Speed1 and Speed2 add a word in brackets ("медленнее", "нормально", "быстрее")
        /// for longer list entries.
        /// </summary>
        public virtual string Speed01 { get{ return "0.1x"; } }  
        public virtual string Speed02 { get{ return "0.2x"; } }  
        public virtual string SelectionDateTime { get{ return "Выбор даты и времени"; } }  
        /// <summary>
        /// Short form kept separate from Speed05, so a narrow control can show just the multiplier
        /// while a list shows the explained form.
        /// </summary>
        public virtual string Speed05Short { get{ return "0.5х"; } }  
        public virtual string Speed1Short { get{ return "1х"; } }  
        public virtual string Speed2Short { get{ return "2х"; } }  
        /// <summary>
        /// Long form that adds the explanation "медленнее" after the multiplier. Speed1 and Speed2
        /// follow the same pattern.
        /// </summary>
        public virtual string Speed05 { get{ return "0.5х (медленнее)"; } }  
        public virtual string Speed1 { get{ return "1х (нормально)"; } }  
        public virtual string Speed2 { get{ return "2х (быстрее)"; } }  
        public virtual string Speed5 { get{ return "5x"; } }  
        public virtual string Speed10 { get{ return "10x"; } }  
        public virtual string Speed20 { get{ return "20x"; } }  
        /// <summary>
        /// Two-line label built with Environment.NewLine, like NoConnect, for display over a paused
        /// video cell.
        /// </summary>
        public virtual string LastFrame { get { return "Последний" + System.Environment.NewLine + "кадр"; } }
        public virtual string ArchiveDisable { get { return "Для данной камеры запись в архив отключена"; } }
        public virtual string NoAccessToArchive { get { return "В доступе в архив отказано"; } }
        // other
        public virtual string Zoom { get{ return "Цифровой зум"; } }  
        public virtual string SwitchVideoStream { get{ return "Переключить видеопоток"; } }  
        public virtual string SaveFrame { get{ return "Сохранить кадр"; } }  
        public virtual string SaveToGallery { get{ return "Сохранено в Галерею"; } }  
        public virtual string Yes { get{ return "Да"; } }  
        public virtual string No { get{ return "Нет"; } }  
        public virtual string SelectLanguage { get{ return "Выберите язык:"; } }  
        public virtual string Done { get{ return "Готово"; } }  
        public virtual string Date { get{ return "Дата"; } }  
        public virtual string Time { get{ return "Время"; } }  
        public virtual string SelectOrientation { get{ return "Выберите ориентацию:"; } }  
        public virtual string Select { get{ return "Выберите режим:"; } }  
        // localization Ru En
        public virtual string Russian { get{ return "Русский"; } }  
        public virtual string English { get{ return "English"; } }  
        // ngm1.3
        public virtual string Polish { get{ return "Polski"; } }
        public virtual string LanguageCaption { get{ return "Язык"; } }  
        public virtual string SetLanguage { get{ return "Выберите язык"; } }  
        public virtual string LanguageSummary { get{ return "Установка языка интерфейса"; } }  
        // MJPEG only
        public virtual string ScreenshotsAreNotAvaible { get{ return "Данная функция доступна только при воспроизведении Mjpeg видеопотока"; } }
        public virtual string OnGuard { get{ return "Охрана"; } }
        public virtual string UseSsl { get{ return "Безопасное подключение"; } }
        public virtual string UseActiveDirectory { get{ return "Пользователь Active Directory"; } }
        public virtual string SslPort { get{ return "Порт SSL"; } }
        public virtual string ServerNotFound { get{ return "Сервер не найден"; } }
        /// <summary>
        /// Two-line overlay text, "Нет" above "авторизации", built the same way as NoConnect.
        /// </summary>
        public virtual string NoAuthorization { get{ return "Нет" + System.Environment.NewLine + "авторизации";} }
        public virtual string MobileDevicesAreNotAllowedError { get{ return "Подключение мобильных устройств запрещено. ";} }
        public virtual string Selected { get{ return "Выбрано:"; } }
        public virtual string AlphabeticOrder { get{ return "По алфавиту"; } }
        public virtual string ConfigurationOrder { get{ return "По порядку в конфигурации"; } }
        public virtual string Sorting { get{ return "Сортировать камеры:"; } }
        public virtual string ClearSelection { get{ return "Отменить выбор камер?"; } }
        public virtual string Cameras { get{ return "Камеры"; } }
        public virtual string SortingAbbreviated { get{ return "Сортировать"; } }
        public virtual string FillGrid { get{ return "Заполнить сетку"; } }
        public virtual string RemoveSelection { get{ return "Отменить выбор"; } }
        public virtual string CollapseAll { get{ return "Свернуть все"; } }
        public virtual string ExpandAll { get{ return "Развернуть все"; } }
        public virtual string AlreadySelected { get{ return "Уже выбрано максимальное количество камер"; } }
        public virtual string Search { get{ return "Поиск"; } }
        public virtual string Select2 { get{ return "Выбрать"; } }
        public virtual string Collapse { get{ return "Свернуть"; } }
        public virtual string Expand { get{ return "Развернуть"; } }
        public virtual string NoCamerasSelected { get{ return "Не выбрано ни одной камеры"; } }
        public virtual string SelectAtLeastOneCamera { get{ return "Выберите хотя бы одну камеру"; } }
        public virtual string GoToArchive { get{ return "в архив"; } }
        public virtual string GoToCamera { get{ return "в наблюдение"; } }
        public virtual string PickAction { get{ return "Действие: "; } }
        /// <summary>
        /// Starts with a space and has no number, so it expects a count in front, for example 5 +
        /// this text gives "5 непросмотренных уведомлений".
        /// </summary>
        public virtual string NotViewedNotifications { get{ return " непросмотренных уведомлений"; } }
        /// <summary>
        /// Reports that registration for push notifications on the server failed.
        /// PushLogDescription further down is the placeholder shown while the push log is empty.
        /// </summary>
        public virtual string RegisterForPushNotificationsError { get{ return "Push-уведомления: не удалось зарегистрироваться на сервере";} }
        public virtual string PushLogtitle { get{ return "Журнал Push-уведомлений";} }
        public virtual string PushLogDescription { get{ return "Здесь отображаются принятые Push-уведомления. На данный момент уведомлений нет";} }
        public virtual string More { get { return "ещё"; } }
        public virtual string Log { get { return "Журнал"; } }
        public virtual string ClearLog { get { return "Удалить все"; } }
        public virtual string ServersList { get { return "Серверы"; } }
        public virtual string ChooseCamera { get { return "Выбрать"; } }
        public virtual string ChangeCamera { get { return "Сменить камеру"; } }
        public virtual string HideCamera { get { return "Скрыть"; } }
        public virtual string ParseConfigurationError { get { return "Ошибка при чтении конфигурации сервера"; } }
        public virtual string RetreiveConfigurationError { get { return "Ошибка при запросе конфигурации сервера"; } }
        public virtual string FailedToReadServerFromDb { get { return "Не удалось получить сервер из базы данных"; } }
        public virtual string FailedToCreateChannelsTree { get { return "Ошибка при построении дерева каналов"; } }
        public virtual string DemoAccess { get { return "Демо-доступ"; } }
        public virtual string EditServer { get { return "Редактировать сервер"; } }
        public virtual string ConfigureSystems { get { return "Управление системами"; } }
        public virtual string AddSystem { get { return "Вход в облако"; } }
        public virtual string EditSystem { get { return "Редактировать систему"; } }
        public virtual string FpsPickerTitle { get { return "Количество кадров в секунду"; } }
        public virtual string PrefFpsMultipictureTitle { get { return "Частота кадров в мультикартинке"; } }
        public virtual string PrefFpsMultipictureSummary { get { return "Количество кадров в секунду при просмотре видео в режиме мультикартинки"; } }
        public virtual string PrefFpFullscreenTitle { get { return "Частота кадров в полноэкранном режиме"; } }
        public virtual string PrefFpsFullscreenSummary { get { return "Количество кадров в секунду при просмотре видео в полноэкранном режиме"; } }
        public virtual string PrefTranscodingTitle { get { return "Перекодирование"; } }
        public virtual string PrefTranscodingSummary { get { return "Всегда перекодировать видеопоток в MJPEG"; } }
        public virtual string PrefProportionsTitle { get { return "Пропорции видео"; } }
        public virtual string PrefResetSummary { get { return "Удалить информацию о серверах и установить настройки по-умолчанию"; } }
        public virtual string PrefResetTitle { get { return "Сброс настроек"; } }
        public virtual string PrefWakeLockSummary { get { return "Запретить переход устройства в спящий режим. Внимание: повышенное использование энергии"; } }
        public virtual string PrefWakeLockTitle { get { return "Запрет сна"; } }
        public virtual string PrefHideBarSummary { get { return "Скрыть строку состояния в полноэкранном режиме"; } }
        public virtual string PrefHideBarTitle { get { return "Строка состояния"; } }
        public virtual string PrefLanguageTitle { get { return "Язык приложения"; } }
        public virtual string PrefFeedbackSummary { get { return "Отправить письмо в техподдержку"; } }
        public virtual string PrefFeedbackTitle { get { return "Обратная связь"; } }
        /// <summary>
        /// Version string shown in settings and, through Version, in composed text. It is a plain
        /// literal, so it changes only when this getter or an override changes.
        /// </summary>
        public virtual string PrefVersionNumber { get { return "1.0.50"; } }
        public virtual string PrefVersionTitle { get { return "Версия"; } }
        public virtual string PrefMetricaTitle { get { return "Отправка данных"; } }
        public virtual string PrefMetricaSummary { get { return "Сбор анонимной статистики"; } }
        public virtual string PrefCategoryImage { get { return "Изображение"; } }
        public virtual string PrefCategoryOther { get { return "Прочее"; } }
        public virtual string PrefCategoryAbout { get { return "О программе"; } }
        //cloud2
        public virtual string MenuViewTitle { get { return "Просмотр"; } }
        public virtual string MenuCamerasTitle { get { return "Камеры"; } }
        public virtual string MenuViewsTitle { get { return "Виды"; } }
        public virtual string MenuViewsAndProfilesTitle { get { return "Виды и профили"; } }
        public virtual string MenuNotificationsTitle { get { return "Уведомления"; } }
        public virtual string MenuSettingsTitle { get { return "Настройки"; } }
        public virtual string MenuEditTitle { get { return "Редактировать"; } }
        public virtual string MenuChooseTitle { get { return "Выбрать"; } }
        public virtual string MenuDeleteTitle { get { return "Удалить"; } }
        public virtual string MenuConnectTitle { get { return "Подключиться"; } }
        public virtual string MenuDisconnectTitle { get { return "Отключиться"; } }
        public virtual string MenuAutoconnectTitle { get { return "Автоподключение"; } }
        public virtual string SurveillanceSystemNameHint { get { return "Название системы видеонаблюдения"; } }
        public virtual string IpAddressOrDomainNameHint { get { return "IP-адрес или доменное имя сервера"; } }
        public virtual string ServerPortHint { get { return "Порт сервера"; } }
        public virtual string SslHint { get { return "Безопасное подключение"; } }
        public virtual string AutoconnectHint { get { return "Подключаться при запуске приложения"; } }
        public virtual string ReceivePushHint { get { return "Получать push-уведомления"; } }
        public virtual string UserNameHint { get { return "Имя пользователя или E-Mail"; } }
        public virtual string PasswordHint { get { return "Пароль"; } }
        public virtual string ActiveDirectoryHint { get { return "Пользователь Active Directory"; } }
        public virtual string Connecting { get { return "Подключение ..."; } }
        public virtual string ChooseVideoStream { get { return "Качество видео"; } }
        public virtual string MainStream { get { return "Высокое"; } }
        public virtual string AlternativeStream { get { return "Среднее"; } }
        public virtual string MobileStream { get { return "Низкое"; } }
        public virtual string ChooseDate { get { return "Выбрать дату"; } }
        public virtual string NoArchive { get { return "Нет архивных кадров"; } }
        public virtual string SurveillanceSystemDefaultName { get { return "Видеосистема"; } }
        public virtual string ArchiveEnded { get { return "Конец архива"; } }
        public virtual string UserBlocked { get { return "Пользователь заблокирован"; } }
        public virtual string Today { get { return "Сегодня"; } }
        public virtual string Yesterday { get { return "Вчера"; } }
        public virtual string Earlier { get { return "Ранее"; } }
        public virtual string UnableToSaveScreenshot { get { return "Невозможно сохранить скриншот"; } }
        public virtual string ClickToOpenScreenshot { get { return "Кликните, чтобы открыть кадр"; } }
        public virtual string Profiles { get { return "Профили"; } }
        /// <summary>
        /// Profile labels state only the camera count, not the layout. So Profile3x2 and Profile6
        /// both read "6 камер", and Profile4x2 and Profile8 both read "8 камер".
        /// </summary>
        public virtual string Profile1 { get { return "1 камера"; } }
        public virtual string Profile2 { get { return "2 камеры"; } }
        public virtual string Profile4 { get { return "4 камеры"; } }
        /// <summary>
        /// Label derived from the grid dimensions: 3 × 2 = 6 cells, so "6 камер".
        /// </summary>
        public virtual string Profile3x2 { get { return "6 камер"; } }
        public virtual string Profile6 { get { return "6 камер"; } }
        public virtual string Profile7 { get { return "7 камер"; } }
        /// <summary>
        /// 4 × 2 = 8 cells, so "8 камер", the same text as Profile8.
        /// </summary>
        public virtual string Profile4x2 { get { return "8 камер"; } }
        public virtual string Profile8 { get { return "8 камер"; } }
        public virtual string Profile9 { get { return "9 камер"; } }
        public virtual string Profile10 { get { return "10 камер"; } }
        public virtual string Profile12 { get { return "12 камер"; } }
        public virtual string Profile13 { get { return "13 камер"; } }
        public virtual string Profile16 { get { return "16 камер"; } }
        public virtual string Profile17 { get { return "17 камер"; } }
        public virtual string Profile20 { get { return "20 камер"; } }
        public virtual string Profile24 { get { return "24 камеры"; } }
        public virtual string Profile25 { get { return "25 камер"; } }
        public virtual string Profile30 { get { return "30 камер"; } }
        public virtual string Profile36 { get { return "36 камер"; } }
        public virtual string Profile64 { get { return "64 камеры"; } }
        public virtual string Profile100 { get { return "100 камер"; } }
        public virtual string Profile110 { get { return "110 камер"; } }
        /// <summary>
        /// 1 × 4 = 4 cells, so the label matches Profile4, "4 камеры".
        /// </summary>
        public virtual string Profile1x4 { get { return "4 камеры"; } }
        public virtual string Profile256 { get { return "256 камер"; } }
        public virtual string Profile262 { get { return "262 камеры"; } }
        /// <summary>
        /// 2 × 4 = 8 cells. The count matches Profile8 and Profile4x2, but the noun here is
        /// "камеры".
        /// </summary>
        public virtual string Profile2x4 { get { return "8 камеры"; } }
        /// <summary>
        /// 12 × 11 = 132 cells, which gives the label "132 камеры".
        /// </summary>
        public virtual string Profile12x11 { get { return "132 камеры"; } }
        public virtual string ImportViews { get { return "Импорт видов"; } }
        public virtual string List { get { return "Список"; } }
        public virtual string ImportProfilesAction { get { return "Загрузить общие виды"; } }
        public virtual string CreateViewAction { get { return "Создать новый вид"; } }
        public virtual string NoProfilesPlaceholderText { get { return "Общие виды отсутствуют. Потяните вниз, чтобы обновить."; } }
        public virtual string SelectAll { get { return "Выбрать все"; } }
        public virtual string Camera { get { return "Камера"; } }
        public virtual string Deletion { get { return "Удаление"; } }
        public virtual string ToCancel { get { return "Отменить"; } }
        public virtual string DeleteSelectedGrids { get { return "Удалить выбранные виды"; } }
        public virtual string SelectGrids { get { return "Выберите виды"; } }
        /// <summary>
        /// Three Russian plural forms of "камера", chosen by the count's last digit: 1 → "камера",
        /// 2–4 → "камеры", 5–9 and 0 → "камер". For example 21 камера, 23 камеры, 25 камер, while
        /// 11–14 take "камер". No member here picks among the three, so whoever formats a count
        /// must.
        /// </summary>
        public virtual string CamerasTitleEndsOn1 { get { return "камера"; } }
        public virtual string CamerasTitleEndsOn2To4 { get { return "камеры"; } }
        public virtual string CamerasTitleEndsOn5To0 { get { return "камер"; } }
        public virtual string Allow { get { return "Разрешить"; } }
        public virtual string Deny { get { return "Отказаться"; } }
        /// <summary>
        /// Heading of the statistics-consent prompt. ApplicationName is spliced in, so it follows a
        /// renamed product.
        /// </summary>
        public virtual string AgreementTitle { get { return "Для того, чтобы с каждым обновлением " + ApplicationName + " становился лучше"; } }
        /// <summary>
        /// Consent paragraph split into five pieces so each can be styled or made clickable on its
        /// own. Every piece but the last ends with a space, so joining parts 1 through 5 in order
        /// gives one readable paragraph.
        /// </summary>
        public virtual string AgreementPart1 { get { return "Мы хотели бы собирать "; } }
        public virtual string AgreementPart2 { get { return "обезличенную "; } }
        public virtual string AgreementPart3 { get { return "информацию об использовании приложения с вашего устройства в виде анонимных отчетов об ошибках и статистики. "; } }
        public virtual string AgreementPart4 { get { return "Подробнее… "; } }
        public virtual string AgreementPart5 { get { return "Изменить своё решение можно в любое время в настройках. "; } }
        /// <summary>
        /// Title ends with two "\n" line breaks, so the first body piece starts after a blank line.
        /// Agreement texts use literal "\n" instead of Environment.NewLine.
        /// </summary>
        public virtual string AgreementAdvancedTitle { get { return "Соглашение\n\n"; } }
        /// <summary>
        /// Body of the full agreement in fourteen pieces, joined in numeric order. Pieces that open
        /// a section start with "\n" or "\n\n", and separate pieces such as Part2, Part9 and Part13
        /// hold the phrases that can be rendered as links.
        /// </summary>
        public virtual string AgreementAdvancedPart1 { get { return "\nСоглашаясь отправлять обезличенные данные, вы позволяете нам собирать, сохранять и использовать информацию о вашей работе в приложении. Мы будем обрабатывать эту информацию только в соответствии с "; } }
        public virtual string AgreementAdvancedPart2 { get { return "Политикой конфиденциальности"; } }
        /// <summary>
        /// Begins with a space so it joins cleanly after the link text in AgreementAdvancedPart2.
        /// </summary>
        public virtual string AgreementAdvancedPart3 { get { return " ООО «Примерсофт». Позволяя нам собирать статистику, вы подтверждаете, что прочли это Соглашение и приняли его. "; } }
        public virtual string AgreementAdvancedPart4 { get { return "\n\nСведения, которые мы собираем"; } }
        /// <summary>
        /// Opens the list of collected data and ends with "\n". The AgreementBulletListPart items
        /// are meant to follow it, and ApplicationName is spliced in here too.
        /// </summary>
        public virtual string AgreementAdvancedPart5 { get { return "\nМы собираем статистику о том, какие действия вы выполняете в приложении " + ApplicationName + " и некоторые электронные данные, а именно: \n"; } }
        /// <summary>
        /// Names the analytics service used and states that the data is used only to improve the
        /// app.
        /// </summary>
        public virtual string AgreementAdvancedPart6 { get { return "Мы сохраняем обезличенную информацию с помощью сервиса AppMetrica и используем её для улучшения работы и повышения удобства использования приложения. Это единственная цель сбора статистики в приложении. "; } }
        public virtual string AgreementAdvancedPart7 { get { return "\n\nОбновления Политики и Соглашения "; } }
        public virtual string AgreementAdvancedPart8 { get { return "\nООО “Примерсофт” оставляет за собой право время от времени обновлять и изменять Соглашение или любые документы, ссылки на которые включены в этот документ. Вы всегда можете найти "; } }
        public virtual string AgreementAdvancedPart9 { get { return "последние версии документов"; } }
        public virtual string AgreementAdvancedPart10 { get { return " на веб-сайте"; } }
        public virtual string AgreementAdvancedPart11 { get { return "\n\nИнформация о Политике конфиденциальности"; } }
        public virtual string AgreementAdvancedPart12 { get { return "\nДля получения более детальной информации см. полную версию "; } }
        public virtual string AgreementAdvancedPart13 { get { return "Политики конфиденциальности"; } }
        public virtual string AgreementAdvancedPart14 { get { return " компании в отношении обработки персональных данных."; } }
        /// <summary>
        /// Each bullet ends with "\n", so concatenating Part1 through Part8 puts one item per line
        /// with no extra separator.
        /// </summary>
        public virtual string AgreementBulletListPart1 { get { return "текущее местоположение (приблизительное определение местоположения)\n"; } }
        public virtual string AgreementBulletListPart2 { get { return "количество заходов в приложение\n"; } }
        public virtual string AgreementBulletListPart3 { get { return "тип устройства\n"; } }
        public virtual string AgreementBulletListPart4 { get { return "версию операционной системы\n"; } }
        public virtual string AgreementBulletListPart5 { get { return "продолжительность сеанса\n"; } }
        public virtual string AgreementBulletListPart6 { get { return "версию приложения\n"; } }
        public virtual string AgreementBulletListPart7 { get { return "жесты, касания\n"; } }
        public virtual string AgreementBulletListPart8 { get { return "журналы сбоев и другие диагностические данные\n"; } }
        public virtual string NonEditableView { get { return "Нередактируемый вид"; } }
        public virtual string ChangesAreProhibited { get { return "Редактирование невозможно"; } }
        public virtual string CurrentViewIsServerView { get { return "Вид был загружен с сервера"; } }
        public virtual string Alright { get { return "Понятно"; } }
        public virtual string StoragePermissionDenied { get { return "Невозможно сохранить скриншот. Разрешите доступ к хранилищу"; } }
        public virtual string Sound { get { return "Звук"; } }
        /// <summary>
        /// Contains escaped double quotes around the setting name, so a translation must keep the
        /// escaping. The setting it names must match the UseSsl and SslHint wording for the user to
        /// find it.
        /// </summary>
        public virtual string HttpsNotSupported { get { return "Уровень безопасности мобильного приложения выше, чем может обеспечить сервер. Либо отключите в настройках мобильного приложения опцию \"Безопасное подключение\", либо обновите сервер до последней версии."; } }
        public virtual string StartScenario { get { return "Запустить задачу"; } }
        public virtual string StartedScenario { get { return "На сервер отправлена задача"; } }
        /// <summary>
        /// Composite format string whose "{0}" marks where the scenario name goes, for use with
        /// string.Format. Any override must keep exactly one "{0}", and any literal braces added to
        /// the text must be doubled, or formatting throws a FormatException.
        /// </summary>
        public virtual string UserScenarioWarningDialogTitle { get { return "Запустить {0}?"; } }
        public virtual string UserScenarioWarningDialogDescription { get { return "Подтвердите действие."; } }
        public virtual string Launch { get { return "Запустить"; } }
        public virtual string Review { get { return "Отзыв"; } }
        public virtual string Rating { get { return "Оценка"; } }
        public virtual string ThankForFeedback { get { return "Спасибо!"; } }
        /// <summary>
        /// Two rating-prompt texts, this one and LikeMc, that embed ApplicationName.
        /// RateAppDescription below does the same.
        /// </summary>
        public virtual string Slogan { get { return "Скоро " + ApplicationName + " станет таким, как вам удобно."; } }
        public virtual string LikeMc { get { return "Нравится " + ApplicationName + "?"; } }
        public virtual string PleaseRateApp { get { return "Пожалуйста, оцените приложение — это поможет нам его улучшить."; } }
        public virtual string Rate { get { return "Оценить"; } }
        public virtual string DoNotShowAgain { get { return "Больше не показывать"; } }
        public virtual string Hide { get { return "Скрыть"; } }
        public virtual string DeveloperFeedback { get { return "Предложения разработчикам"; } }
        public virtual string RateApp { get { return "Оценить приложение"; } }
        public virtual string RateAppDescription { get { return "Повлиять на количество звёзд " + ApplicationName + " или поделиться мнением с другими пользователями"; } }
        public virtual string NoCamerasAvailable { get { return "У вас нет доступных камер"; } }
        /// <summary>
        /// Shown when no mail service is available to send the support e-mail whose subject comes
        /// from EmailTheme.
        /// </summary>
        public virtual string MailServiceConnectionError { get { return "Не удалось подключиться к почтовому сервису. Убедитесь, что на Вашем устройстве установлены и включены почтовые службы."; } }
        public virtual string GetAccount { get { return "Получить логин"; } }
        public virtual string LoginToCloud { get { return "Войти в аккаунт"; } }
        public virtual string MyAccount { get { return "Личный кабинет"; } }
        /// <summary>
        /// Product name written as a literal rather than taken from ApplicationName, so an override
        /// of ApplicationName does not change this title.
        /// </summary>
        public virtual string CloudTitle { get { return "Облачное видеонаблюдение Brirarel Cloud"; } }
        public virtual string CloudDescription { get { return "Онлайн-видеонаблюдение с возможностями интеллектуального анализа на современной платформе"; } }
    }
}
