/*
 * Supplies the Polish texts of the app by overriding the string properties of
 * MyLocalizationStrings, so code that reads them through a base-class reference gets these values
 * whenever this instance is the one in use. Every getter returns a fixed literal, so reading a
 * property keeps no state and the order of reads does not matter. Some values are whole sentences
 * and others are fragments meant to be joined. Those fragments depend on their leading or trailing
 * spaces and punctuation, and a few texts are split across lines with Environment.NewLine.
 */
using System;

namespace Localization
{
    /// <summary>
    /// Every member here is an override, so this class adds no properties of its own. A text added
    /// to the base class must also be given a value here if the base declares it abstract.
    /// </summary>
    public class MyLocalizationStringsPl : MyLocalizationStrings
    {
        /// <summary>
        /// This short tag identifies the set. Any code that selects or saves the language by
        /// comparing this value relies on its exact spelling and letter case.
        /// </summary>
        public override string Language { get { return "Pl"; } }

        //Base
        public override string DemoServerName { get { return "Brirarel demo"; } }
        /// <summary>
        /// The version label is a literal and is not read from the build, so it stays the same
        /// until it is edited here.
        /// </summary>
        public override string Version { get { return "Wersja: 1.12.23"; } }
        public override string Screenshot { get { return "Zrzut ekranu"; } }
        /// <summary>
        /// The speed labels come in three forms: bare multipliers, short forms, and long forms that
        /// add a word in parentheses. Keep each value the same across the forms so that labels for
        /// the same speed agree.
        /// </summary>
        public override string Speed01 { get { return "0.1x"; } }
        public override string Speed02 { get { return "0.2x"; } }
        public override string Speed05Short { get { return "0.5х"; } }
        public override string Speed1Short { get { return "1х"; } }
        public override string Speed2Short { get { return "2х"; } }
        public override string Speed05 { get { return "0.5х (wolniej)"; } }
        public override string Speed1 { get { return "1х (normalnie)"; } }
        public override string Speed2 { get { return "2х (szybciej)"; } }
        public override string Speed5 { get { return "5x"; } }
        public override string Speed10 { get { return "10x"; } }
        public override string Speed20 { get { return "20x"; } }
        /// <summary>
        /// Environment.NewLine breaks this label into two lines. Its value depends on the platform,
        /// so the exact characters can differ between systems.
        /// </summary>
        public override string LastFrame { get { return "Ostatnie" + Environment.NewLine + "frame"; } }
        public override string ArchiveDisable { get { return "Nagrywanie archiwum jest wyłączone dla tej kamery"; } }
        public override string NoAccessToArchive { get { return "Dostęp do archiwum jest zabroniony"; } }
        public override string SwitchVideoStream { get { return "Przełącz strumień wideo"; } }
        public override string NotRotate { get { return "Obracanie nie jest dostępne przy odtwarzaniu H.264"; } }
        public override string UnknownServerName { get { return "Nieznany serwer"; } }
        public override string SelectionDate { get { return "Wybór daty"; } }
        public override string SelectionDateTime { get { return "Wybór daty i czasu"; } }
        public override string Done { get { return "Zrobione"; } }
        public override string Date { get { return "Data"; } }
        public override string Time { get { return "Czas"; } }
        public override string StopArchive { get { return "Zatrzymano odtwarzanie z archiwum"; } }
        public override string SelectionTime { get { return "Wybór czasu"; } }
        public override string SelectionSpeed { get { return "Wybór prędkości"; } }
        public override string ResetLanguage { get { return "Zrestartuj aplikację aby zmienić język"; } }
        public override string RequestPTZ { get { return "Pobierz informację o możliwościach PTZ kamery"; } }
        public override string NoPTZ { get { return "Nie można pobrać informacji o możliwościach PTZ"; } }
        public override string FocusFarTitle { get { return "Ostrość: dalej"; } }
        public override string FocusNearTitle { get { return "Ostrość: bliżej"; } }
        public override string FocusNear { get { return "Przód ostrości"; } }
        public override string FocusFar { get { return "Tył ostrości"; } }
        public override string Autofocus { get { return "Automatyczna ostrość"; } }
        public override string MoveToShort { get { return "Idź do"; } }
        /// <summary>
        /// The trailing space keeps this phrase apart from any text appended after it. Without the
        /// space, the two words would run together.
        /// </summary>
        public override string MoveTo { get { return "Funkcja Idź do "; } }
        /// <summary>
        /// These two texts start in lowercase and have no final punctuation, so they read as the
        /// end of a phrase rather than as a sentence of their own.
        /// </summary>
        public override string Activate { get { return "aktywowane"; } }
        public override string Deactivate { get { return "deaktywowane"; } }
        public override string Home { get { return "Domyślny stan"; } }
        /// <summary>
        /// As with MoveTo, the trailing space separates this word from whatever is appended to it.
        /// </summary>
        public override string Execute { get { return "Wykonaj "; } }
        public override string Presets { get { return "Presety"; } }
        public override string TechnicalSupport { get { return "Wsparcie techniczne"; } }
        public override string TechnicalSupportRequest { get { return "E-mail wsparcia technicznego"; } }
        /// <summary>
        /// These texts build a support message. Unlike most values in this class, they are kept in
        /// English.
        /// </summary>
        public override string EmailTheme { get { return "Brirarel Android. Technical Support Request"; } }
        public override string GoodMorning { get { return "Dear technical support,"; } }
        public override string HelpToSolveProblem { get { return "I ask you to help me solve a problem ..."; } }
        public override string AppropriateSuggestion { get { return "I would also like to offer an appropriate suggestion ..."; } }
        public override string MultiPicture { get { return "Widok wielu kamer"; } }
        public override string Perm { get { return "Perm"; } }
        public override string Novosibirsk { get { return "Novosibirsk"; } }
        /// <summary>
        /// These pieces combine into a status line. For example, PlayArchive + Forward + Speed +
        /// "2" + X gives "Odtwarzanie z archiwum do przodu, prędkość 2x". The trailing space of
        /// PlayArchive and the leading ", " of Speed provide the separators, so trimming either one
        /// glues words together.
        /// </summary>
        public override string PlayArchive { get { return "Odtwarzanie z archiwum "; } }
        public override string Forward { get { return "do przodu"; } }
        public override string Backward { get { return "do tyłu"; } }
        public override string Speed { get { return ", prędkość "; } }
        public override string X { get { return "x"; } }
        /// <summary>
        /// The colon and space at the end expect a value to be appended directly after this prefix.
        /// </summary>
        public override string Archive { get { return "ARCHIWUM: "; } }
        //Menus
        public override string ArchiveMenu { get { return "Archiwum"; } }
        public override string ServerAdd { get { return "Dodaj serwer"; } }
        public override string ServerDefaultName { get { return "Nowy serwer"; } }
        public override string ChangeServer { get { return "Modyfikacja serwera"; } }
        public override string ServerAddition { get { return "Dodawanie serwera"; } }
        public override string ServerInfo { get { return "Informacje o serwerze:"; } }
        public override string ServerName { get { return "Nazwa serwera"; } }
        public override string InputServerName { get { return "Wprowadź nazwę serwera"; } }
        public override string Address { get { return "Adres"; } }
        public override string InputServerAddress { get { return "Wprowadź adres"; } }
        public override string Port { get { return "Port"; } }
        public override string InputServerPort { get { return "Wprowadź numer portu"; } }
        public override string UserInfo { get { return "Informacje o użytkowniku:"; } }
        public override string Login { get { return "Login"; } }
        public override string InputUserLogin { get { return "Wprowadź login"; } }
        public override string Password { get { return "Hasło"; } }
        public override string InputUserPassword { get { return "Wprowadź hasło"; } }
        public override string ConnectingServer { get { return "Łączenie z serwerem"; } }
        /// <summary>
        /// The leading NewLine means that, when this text is appended to another message, it starts
        /// on a new line instead of continuing the previous sentence.
        /// </summary>
        public override string LongPress { get { return Environment.NewLine + "Użyj długiego naciśnięcia aby skonfigurować serwer"; } }
        /// <summary>
        /// The two sentences are joined by Environment.NewLine, so the second one always appears on
        /// its own line.
        /// </summary>
        public override string ConnectionServerErrorLong { get { return "Serwer BRIRAREL jest niedostępny lub brak połączenia z siecią." + Environment.NewLine + "Use long press to configure the server."; } }
        public override string ConnectionServerError { get { return "Serwer BRIRAREL jest niedostępny lub brak połączenia z sieciami. Czy na pewno dodać serwer?"; } }
        public override string EditingServerError { get { return "Serwer BRIRAREL jest niedostępny lub brak połączenia z sieciami. Czy na pewno zapisać ustawienia?"; } }
        public override string ConnectionServerErrorShot { get { return "Serwer BRIRAREL jest niedostępny lub brak połączenia z sieciami."; } }
        public override string CameraNotFound { get { return "Nie znaleziono kanału."; } }
        public override string AddServerQuestion { get { return "Czy na pewno dodać serwer?"; } }
        public override string EditServerQuestion { get { return "Czy na pewno zapisać zmiany?"; } }
        /// <summary>
        /// This question ends in a space with no question mark, so the text appended after it, such
        /// as a server name, completes the sentence.
        /// </summary>
        public override string RemoveServer { get { return "Czy na pewno usunąć serwer "; } }
        public override string Info { get { return "Informacje"; } }
        public override string GoBack { get { return "Naciśnij przycisk wstecz ponownie, aby zakończyć aplikację"; } }
        public override string Exit { get { return "Wyjście"; } }
        /// <summary>
        /// The Polish noun changes with the number: 2 to 4 take "kamery", while 5 and above take
        /// "kamer". This is why 15, 8 and 6 use one form and 4 and 2 use the other. A new count
        /// must follow the same rule.
        /// </summary>
        public override string Cameras15 { get { return "15 kamer"; } }
        public override string Cameras8 { get { return "8 kamer"; } }
        public override string Cameras6 { get { return "6 kamer"; } }
        public override string Cameras4 { get { return "4 kamery"; } }
        public override string Cameras2 { get { return "2 kamery"; } }
        public override string SelectGrid { get { return "Wybierz siatkę:"; } }
        public override string SelectionGrid { get { return "Wybór siatki"; } }
        public override string Views { get { return "Widoki"; } }
        public override string NewView { get { return "Nowy widok"; } }
        public override string Lock { get { return "Zablokowane"; } }
        public override string RemoveView { get { return "Czy na pewno usunąć widok?"; } }
        public override string ConnectToServer { get { return "Połącz z serwerem"; } }
        public override string NoCamerasInView { get { return "Wybrany widok jest pusty. Czy chcesz go wypełnić?"; } }
        public override string View1 { get { return "Widok 1"; } }
        public override string View2 { get { return "Widok 2"; } }
        public override string View3 { get { return "Widok 3"; } }
        public override string InputViewName { get { return "Wprowadź nazwę widoku"; } }
        public override string ViewMenu { get { return "Menu widoku"; } }
        public override string AddView { get { return "Dodaj widok"; } }
        public override string AddCamera { get { return "Dodaj kamerę"; } }
        public override string MyView { get { return "Mój widok"; } }
        public override string NoViewName { get { return "Nie wprowadzono nazwy widoku"; } }
        public override string NoCamerasAdd { get { return "Nie dodano kamery"; } }
        /// <summary>
        /// These two parts surround a number. For example, "Nie można dodać " + "3" + " kolejnych
        /// kamer do tej siatki" reads correctly only because of the trailing space in part 1 and
        /// the leading space in part 2.
        /// </summary>
        public override string AddCameraError1 { get { return "Nie można dodać "; } }
        public override string AddCameraError2 { get { return " kolejnych kamer do tej siatki"; } }
        public override string PreView { get { return "Podgląd"; } }
        public override string See { get { return "Oglądaj"; } }
        /// <summary>
        /// These messages end with a space after the full stop, so another sentence can be appended
        /// directly and still be separated.
        /// </summary>
        public override string ErrorPort { get { return "Użyj portu serwera BRIRAREL. "; } }
        public override string NoRightsToConnect { get { return "Ten użytkownik nie ma uprawnień do łączenia się z serwerem. "; } }
        public override string AccessDenied { get { return "Dostęp zabroniony."; } }
        public override string ServerNotConfigured { get { return "Serwer nieskonfigurowany."; } }
        public override string Notification { get { return "Powiadomienie"; } }
        public override string Warning { get { return "Ostrzeżenie"; } }
        public override string Error { get { return "Błąd"; } }
        public override string AuthenticationError { get { return "Błąd uwierzytelnienia."; } }
        public override string SessionLimitExcessErrorMsg { get { return "Przekroczony został limit jednoczesnych połączeń tego użytkownika."; } }
        public override string SessionTimePeriodBanErrorMsg { get { return "W tej chwili użytkownik nie może połączyć się z chmurą."; } }
        public override string InputError { get { return "Błąd wejścia"; } }
        public override string InputIncorrect { get { return "Nieprawidłowe dane wejścia"; } }
        /// <summary>
        /// The trailing space leaves room for a value or range to follow the prompt.
        /// </summary>
        public override string InputFps { get { return "Wprowadź prawidłowy numer "; } }
        public override string PleaseWait { get { return "Proszę czekać"; } }
        /// <summary>
        /// This label is split over two lines by Environment.NewLine, like LastFrame and
        /// NoAuthorization.
        /// </summary>
        public override string NoConnect { get { return "Połączenie" + Environment.NewLine + "brakuje"; } }
        public override string ConnectionRefusedError { get { return "Odmowa połączenia. "; } }
        public override string SaveChanges { get { return "Zapisz zmiany"; } }
        //Titles
        public override string Image { get { return "Obraz"; } }
        public override string Automatic { get { return "Automatycznie"; } }
        public override string Portrait { get { return "Pionowa"; } }
        public override string Landscape { get { return "Pozioma"; } }
        public override string Orientation { get { return "Orientacja"; } }
        public override string SetOrientation { get { return "Wybierz orientację"; } }
        public override string SetInterfaceOrientation { get { return "Ustawienia orientacji interfejsu"; } }
        public override string Other { get { return "Inne ustawienia"; } }
        public override string Reset { get { return "Zresetuj wszystkie ustawienia"; } }
        public override string ResetDialog { get { return "Czy na pewno zresetować wszystkie ustawienia?"; } }
        public override string ResetSummary { get { return "Zresetuj wszystkie ustawienia i przywróć ustawienia domyślne"; } }
        /// <summary>
        /// The title and the summary have identical text here, so changing only one of them makes
        /// the two differ.
        /// </summary>
        public override string GpuAcceleration { get { return "Użyj kodeka H.264"; } }
        public override string GpuAccelerationSummary { get { return "Użyj kodeka H.264"; } }
        public override string Settings { get { return "Ustawienia"; } }
        public override string Servers { get { return "Serwery"; } }
        /// <summary>
        /// The trailing space separates this label from any value appended to it.
        /// </summary>
        public override string Name { get { return "Nazwa "; } }
        public override string Options { get { return "Opcje"; } }
        public override string CameraNotSelected { get { return "Nie wybrano kamery"; } }
        public override string About { get { return "O Brirarel"; } }
        public override string FullScreen { get { return "Pełny ekran"; } }
        public override string HideBar { get { return "Ukryj pasek"; } }
        public override string FullScreenSummary { get { return "Ukryj pasek stanu"; } }
        public override string Proportion { get { return "Proporcje"; } }
        public override string FrameProportion { get { return "Proporcje ramki wideo"; } }
        public override string SetProportionMode { get { return "Wybierz tryb proporcji"; } }
        public override string Auto { get { return "Automatycznie"; } }
        public override string Save { get { return "Zapisz"; } }
        public override string NotSave { get { return "Nie zapisuj"; } }
        /// <summary>
        /// As with the codec texts above, the short and long forms of this label are the same.
        /// </summary>
        public override string NotSleep { get { return "Czuwaj"; } }
        public override string NotSleepLong { get { return "Czuwaj"; } }
        public override string NotSleepSummary { get { return "Automatyczna blokada jest wyłączona. Uwaga: duże zużycie energii"; } }
        public override string Fps { get { return "Częstotliwość klatek"; } }
        public override string FpsSummary { get { return "Klatki na sekundę"; } }
        /// <summary>
        /// The ranges 1-30 and 1-10 appear only as text in these titles. Nothing here enforces
        /// them, so if the accepted limits change, these strings must be updated by hand.
        /// </summary>
        public override string FpsTitle { get { return "Klatki na sekundę (1-30)"; } }
        public override string FpsTitleMulti { get { return "Klatki na sekundę (1-10)"; } }
        //Actions
        public override string Ok { get { return "OK"; } }
        public override string Cancel { get { return "Anuluj"; } }
        public override string Edit { get { return "Zmień"; } }
        public override string Connect { get { return "Połącz"; } }
        public override string Disconnect { get { return "Rozłącz"; } }
        public override string Remove { get { return "Usuń"; } }
        public override string Back { get { return "Cofnij"; } }
        public override string Zoom { get { return "Powiększenie"; } }
        public override string SaveFrame { get { return "Zapisz ramkę"; } }
        public override string SaveToGallery { get { return "Zapisano w galerii"; } }
        public override string Yes { get { return "Tak"; } }
        public override string No { get { return "Nie"; } }
        public override string SelectLanguage { get { return "Wybierz język:"; } }
        public override string SelectOrientation { get { return "Wybierz orientację:"; } }
        public override string Select { get { return "Wybierz tryb:"; } }
        //MyLocalizationList
        public override string Russian { get { return "Русский"; } }
        public override string English { get { return "English"; } }
        public override string LanguageCaption { get { return "Język"; } }
        public override string SetLanguage { get { return "Wybierz język"; } }
        public override string LanguageSummary { get { return "Ustawienia języka"; } }
        public override string MyLocalization { get { return "Lokalizacja"; } }
        /// <summary>
        /// This note limits screenshots to Mjpeg playback. Compare NotRotate, which names H.264 for
        /// a similar restriction on rotation.
        /// </summary>
        public override string ScreenshotsAreNotAvaible { get { return "Zrzuty ekranu dostępne tylko podczas odtwarzania strumienia wideo Mjpeg"; } }
        public override string OnGuard { get { return "Ochrona"; } }
        public override string UseSsl { get { return "Bezpieczne połączenie"; } }
        public override string UseActiveDirectory { get { return "Użytkownik Active Directory"; } }
        public override string SslPort { get { return "Port SSL"; } }
        /// <summary>
        /// Environment.NewLine splits this label over two lines, matching NoConnect and LastFrame.
        /// </summary>
        public override string NoAuthorization { get { return "Nie" + Environment.NewLine + "autoryzacji"; } }
        public override string MobileDevicesAreNotAllowedError { get { return "Connecting mobile devices is forbidden. "; } }
        public override string Selected { get { return "Selected:"; } }
        public override string AlphabeticOrder { get { return "alphabetically"; } }
        public override string ConfigurationOrder { get { return "by configuration order"; } }
        /// <summary>
        /// Sorting is the heading, and AlphabeticOrder and ConfigurationOrder are the two choices
        /// under it. They are lowercase so they read as a continuation of the heading.
        /// </summary>
        public override string Sorting { get { return "Sort cameras:"; } }
        public override string ClearSelection { get { return "Deselect cameras?"; } }
        public override string Cameras { get { return "Cameras"; } }
        public override string ServersList { get { return "Servers"; } }
        public override string ChooseCamera { get { return "Choose"; } }
        /// <summary>
        /// Unlike its neighbours, this value has no space between the words, so the text shown to
        /// the user is a single joined token.
        /// </summary>
        public override string ChangeCamera { get { return "ChangeCamera"; } }
        public override string HideCamera { get { return "Hide"; } }
        public override string NoArchive { get { return "No archive"; } }
    }
}
