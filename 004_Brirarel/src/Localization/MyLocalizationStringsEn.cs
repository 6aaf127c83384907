namespace Localization
{
    /// <summary>
    /// Строки на английском
    /// </summary>
    public class MyLocalizationStringsEn : MyLocalizationStrings
    {


        /// <summary>
        /// Строка "En"
        /// </summary>
        public override string Language { get { return "En"; } }

        /// <summary>
        /// Строка "Screenshot"
        /// </summary>
        public override string Screenshot { get { return "Screenshot"; } }
        /// <summary>
        /// Demo server name
        /// </summary>
        public override string DemoServerName { get { return   ApplicationName + " demo"; } }
        
        /// <summary>
        /// Строка "Date selection"
        /// </summary>
        public override string SelectionDate { get { return "Date selection"; } }

        /// <summary>
        /// Строка "Time selection"
        /// </summary>
        public override string SelectionTime { get { return "Time selection"; } }

        /// <summary>
        /// Строка "Speed selection"
        /// </summary>
        public override string SelectionSpeed { get { return "Speed selection"; } }

        /// <summary>
        /// Строка "Version: "
        /// </summary> 
        public override string Version { get { return PrefVersionTitle + ": " + PrefVersionNumber; } }

        /// <summary>
        /// Строка "Restart application to change interface language"
        /// </summary>
        public override string ResetLanguage { get { return "Restart application to change interface language"; } }

        /// <summary>
        /// Строка "Turning video is not supported when playing back H.264"
        /// </summary>
		public override string NotRotate { get { return "Turning video is not supported when playing back H.264"; } }


        /// <summary>
        /// Строка "Reading PTZ camera capabilities"
        /// </summary>
        public override string RequestPTZ { get { return "Reading PTZ camera capabilities"; } }


        /// <summary>
        /// Строка "PTZ camera capabilities not received"
        /// </summary>
        public override string NoPTZ { get { return "PTZ camera capabilities not received"; } }


        /// <summary>
        /// Строка "Autofocus"
        /// </summary>
        public override string Autofocus { get { return "Autofocus"; } }

        /// <summary>
        /// Строка "Focus: Closer"
        /// </summary>
        public override string FocusNearTitle { get { return "Focus: closer"; } }

        /// <summary>
        /// Строка "Focus: Farther"
        /// </summary>
        public override string FocusFarTitle { get { return "Focus: farther"; } }

        /// <summary>
        /// Строка "Unknown server"
        /// </summary>
        public override string UnknownServerName { get { return "Unknown server"; } }

        /// <summary>
        /// Строка "PTZ"
        /// </summary>
        public override string Ptz { get { return "PTZ"; } }

        /// <summary>
        /// Строка "Centering "
        /// </summary>
        public override string MoveToShort { get { return "Centering"; } }

        /// <summary>
        /// Строка "Centering function "
        /// </summary>
        public override string MoveTo { get { return "Centering function "; } }

        /// <summary>
        /// Строка "Home position"
        /// </summary>
        public override string Home { get { return "Home position"; } }

        /// <summary>
        /// Строка "Activated"
        /// </summary>
        public override string Activate { get { return "Activated"; } }

        /// <summary>
        /// Строка "Deactivated"
        /// </summary>
        public override string Deactivate { get { return "Deactivated"; } }

        /// <summary>
        /// Строка "Focusing on objects that are close"
        /// </summary>
        public override string FocusNear { get { return "Focusing on objects that are close"; } }

        /// <summary>
        /// Строка "Focusing on objects that are far"
        /// </summary>
        public override string FocusFar { get { return "Focusing on objects that are far"; } }

        /// <summary>
        /// Строка "Presets"
        /// </summary>
        public override string Presets { get { return "Presets"; } }

        /// <summary>
        /// Строка "In progress "
        /// </summary>
        public override string Execute { get { return "In progress "; } }

        /// <summary>
        /// Строка "Feedback (e-mail)"
        /// </summary>
		public override string TechnicalSupport { get { return "Feedback (e-mail)"; } }

		/// <summary>
		/// Строка "E-mail technical support"
		/// </summary>
		public override string TechnicalSupportRequest { get { return "E-mail technical support"; } }

        /// <summary>
        /// Строка ApplicationName + " Android. Contacting technical support"
        /// </summary>
        public override string EmailTheme { get { return ApplicationName + " Android. Contacting technical support"; } }

        /// <summary>
        /// Строка "Good day!"
        /// </summary>
        public override string GoodMorning { get { return "Good day!"; } }

        /// <summary>
        /// Строка "Please help me to solve the following problem:"
        /// </summary>
        public override string HelpToSolveProblem { get { return "Please help me to solve the following problem:"; } }

        /// <summary>
        /// Строка "Also, I would like to give you the following feedback:"
        /// </summary>
        public override string AppropriateSuggestion { get { return "Also, I would like to give you the following feedback:"; } }

        /// <summary>
        /// Строка "Perm"
        /// </summary>
        public override string Perm { get { return "Perm"; } }

        /// <summary>
        /// Строка "Archive playback "
        /// </summary>
        public override string PlayArchive { get { return "Archive playback "; } }

        /// <summary>
        /// Строка "forward"
        /// </summary>
        public override string Forward { get { return "forward"; } }

        /// <summary>
        /// Строка "reverse"
        /// </summary>
        public override string Backward { get { return "reverse"; } }

        /// <summary>
        /// Строка ", speed "
        /// </summary>
        public override string Speed { get { return ", speed "; } }

        /// <summary>
        /// Строка "x"
        /// </summary>
        public override string X { get { return "x"; } }

        /// <summary>
        /// Строка "Archive:"
        /// </summary>
        public override string Archive { get { return "Archive:"; } }

        /// <summary>
        /// Строка "Archive"
        /// </summary>
        public override string ArchiveMenu { get { return "Archive"; } }

        /// <summary>
        /// Строка "Full-screen mode"
        /// </summary>
        public override string HideBar { get { return "Full-screen mode"; } }

        /// <summary>
        /// Строка "Moscow"
        /// </summary>
        public override string Moskow { get { return "Moscow"; } }

        /// <summary>
        /// Строка "Turn sound on"
        /// </summary>
        public override string SoundOn { get { return "Turn sound on"; } }

        /// <summary>
        /// Строка "Turn sound off"
        /// </summary>
        public override string SoundOff { get { return "Turn sound off"; } }

        /// <summary>
        /// Строка "Multipicture"
        /// </summary>
        public override string MultiPicture { get { return "Multipicture"; } }

        /// <summary>
        /// Строка "Novosibirsk"
        /// </summary>
        public override string Novosibirsk { get { return "Novosibirsk"; } }

        /// <summary>
        /// Строка "Add server"
        /// </summary>
        public override string ServerAdd { get { return "Add server"; } }

        /// <summary>
        /// Строка "Video system #1"
        /// </summary>
        public override string ServerDefaultName { get { return "Video system #1"; } }

        /// <summary>
        /// Строка "Changing server"
        /// </summary>
        public override string ChangeServer { get { return "Changing server"; } }

        /// <summary>
        /// Строка "Adding server"
        /// </summary>
        public override string ServerAddition { get { return "Adding server"; } }

        /// <summary>
        /// Строка "Server info:"
        /// </summary>
        public override string ServerInfo { get { return "Server info:"; } }

        /// <summary>
        /// Строка "Server name"
        /// </summary>
        public override string ServerName { get { return "Server name"; } }

        /// <summary>
        /// Строка "Enter server name"
        /// </summary>
        public override string InputServerName { get { return "Enter server name"; } }

        /// <summary>
        /// Строка "Address"
        /// </summary>
        public override string Address { get { return "Address"; } }

        /// <summary>
        /// Строка "Enter server address"
        /// </summary>
        public override string InputServerAddress { get { return "Enter server address"; } }

        /// <summary>
        /// Строка "Port"
        /// </summary>
        public override string Port { get { return "Port"; } }

        /// <summary>
        /// Строка "Enter port"
        /// </summary>
        public override string InputServerPort { get { return "Enter port"; } }

        /// <summary>
        /// Строка "User information:"
        /// </summary>
        public override string UserInfo { get { return "User information:"; } }

        /// <summary>
        /// Строка "Login"
        /// </summary>
        public override string Login { get { return "Login"; } }

        /// <summary>
        /// Строка "Enter login"
        /// </summary>
        public override string InputUserLogin { get { return "Enter login"; } }

        /// <summary>
        /// Строка "Password"
        /// </summary>
        public override string Password { get { return "Password"; } }

        /// <summary>
        /// Строка "Enter password"
        /// </summary>
        public override string InputUserPassword { get { return "Enter password"; } }

        /// <summary>
        /// Строка "Connecting to server"
        /// </summary>
        public override string ConnectingServer { get { return "Connecting to server"; } }

        /// <summary>
        /// Строка "Use long press to edit server"
        /// </summary>
        public override string LongPress { get { return System.Environment.NewLine + "Use long press to edit server"; } }

        /// <summary>
        /// Строка ApplicationName + " server unavailable or missing network connection. Use long press to edit server"
        /// </summary>
        public override string ConnectionServerErrorLong { get { return  ApplicationName + " server unavailable or missing" + System.Environment.NewLine + "network connection." + System.Environment.NewLine + "Use long press to edit server"; } }

        /// <summary>
        /// Строка ApplicationName + " server unavailable or network connection missing. Are you sure you wish to add server ?"
        /// </summary>
        public override string ConnectionServerError { get { return ApplicationName + " server unavailable or network connection missing. Are you sure you wish to add server ?"; } }

        /// <summary>
        /// Строка ApplicationName + " server is unavailable or network connection is missing."
        /// </summary>
        public override string ConnectionServerError2 { get { return ApplicationName + " server is unavailable or network connection is missing."; } }

        /// <summary>
        /// Строка ApplicationName + " server is unavailable or network connection is missing. Are you sure you wish to change data ?"
        /// </summary>
        public override string EditingServerError { get { return ApplicationName + " server is unavailable or network connection is missing. Are you sure you wish to change data ?"; } }

        /// <summary>
        /// Строка ApplicationName + " server is unavailable or network connection is missing."
        /// </summary>
        public override string ConnectionServerErrorShot { get { return ApplicationName + " server is unavailable or network connection is missing."; } }

        /// <summary>
        /// Строка "Requested channel not found."
        /// </summary>
        public override string CameraNotFound { get { return "Requested channel not found."; } }

        /// <summary>
        /// Строка " Are you sure you wish to add server ?"
        /// </summary>
        public override string AddServerQuestion { get { return " Are you sure you wish to add server ?"; } }

        /// <summary>
        /// Строка " Are you sure you wish to change data ?"
        /// </summary>
        public override string EditServerQuestion { get { return " Are you sure you wish to change data ?"; } }

        /// <summary>
        /// Строка "Do you want to remove server? "
        /// </summary>
        public override string RemoveServer { get { return "Do you want to remove server? "; } }

        /// <summary>
        /// Строка "Info"
        /// </summary>
        public override string Info { get { return "Info"; } }

        /// <summary>
        /// Строка "Press Back once more to exit the application"
        /// </summary>
        public override string GoBack { get { return "Press Back once more to exit the application"; } }

        /// <summary>
        /// Строка "Exit"
        /// </summary>
        public override string Exit { get { return "Exit"; } }

        /// <summary>
        /// Строка "15 cameras"
        /// </summary>
        public override string Cameras15 { get { return "15 cameras"; } }

        /// <summary>
        /// Строка "8 cameras"
        /// </summary>
        public override string Cameras8 { get { return "8 cameras"; } }

        /// <summary>
        /// Строка "6 cameras"
        /// </summary>
        public override string Cameras6 { get { return "6 cameras"; } }

        /// <summary>
        /// Строка "4 cameras"
        /// </summary>
        public override string Cameras4 { get { return "4 cameras"; } }

        /// <summary>
        /// Строка "2 cameras"
        /// </summary>
        public override string Cameras2 { get { return "2 cameras"; } }

        /// <summary>
        /// Строка "Choose grid:"
        /// </summary>
        public override string SelectGrid { get { return "Choose grid:"; } }

        /// <summary>
        /// Строка "Grid selection"
        /// </summary>
        public override string SelectionGrid { get { return "Grid selection"; } }

        /// <summary>
        /// Строка "Views"
        /// </summary>
        public override string Views { get { return "Views"; } }

        /// <summary>
        /// Строка "New view"
        /// </summary>
        public override string NewView { get { return "New view"; } }

        /// <summary>
        /// Строка "Blocked"
        /// </summary>
        public override string Lock { get { return "Blocked"; } }

        /// <summary>
        /// Строка "Do you wish to remove view? "
        /// </summary>
        public override string RemoveView { get { return "Do you wish to remove view? "; } }

        /// <summary>
        /// Строка "Connect to server"
        /// </summary>
        public override string ConnectToServer { get { return "Connect to server"; } }

        /// <summary>
        /// Строка "Selected view contains no cameras. Do you wish to fill the view ?"
        /// </summary>
        public override string NoCamerasInView { get { return "Selected view contains no cameras. Do you wish to fill the view ?"; } }

        /// <summary>
        /// Строка "View 1"
        /// </summary>
        public override string View1 { get { return "View 1"; } }

        /// <summary>
        /// Строка "View 2"
        /// </summary>
        public override string View2 { get { return "View 2"; } }

        /// <summary>
        /// Строка "View 3"
        /// </summary>
        public override string View3 { get { return "View 3"; } }

        /// <summary>
        /// Строка "Enter view name"
        /// </summary>
        public override string InputViewName { get { return "Enter view name"; } }

        /// <summary>
        /// Строка "View menu"
        /// </summary>
        public override string ViewMenu { get { return "View menu"; } }

        /// <summary>
        /// Строка "Add view"
        /// </summary>
        public override string AddView { get { return "Add view"; } }

        /// <summary>
        /// Строка "Add camera"
        /// </summary>
        public override string AddCamera { get { return "Add camera"; } }

        /// <summary>
        /// Строка "My view"
        /// </summary>
        public override string MyView { get { return "My view "; } }

        /// <summary>
        /// Строка "You have not entered view name"
        /// </summary>
        public override string NoViewName { get { return "You have not entered view name"; } }

        /// <summary>
        /// Строка "You have not addded any cameras"
        /// </summary>
        public override string NoCamerasAdd { get { return "You have not addded any cameras"; } }

        /// <summary>
        /// Строка "Not possible to select more for this grid "
        /// </summary>
        public override string AddCameraError1 { get { return "Not possible to select more for this grid "; } }

        /// <summary>
        /// Строка " cameras"
        /// </summary>
        public override string AddCameraError2 { get { return " cameras"; } }

        /// <summary>
        /// Строка "Preview"
        /// </summary>
        public override string PreView { get { return "Preview"; } }

        /// <summary>
        /// Строка "View"
        /// </summary>
        public override string See { get { return "View"; } }

        /// <summary>
        /// Строка "The user has no rights to connect to server."
        /// </summary>
        public override string NoRightsToConnect { get { return "The user has no rights to connect to server."; } }

        /// <summary>
        /// Строка ApplicationName + " server port must be used for connection."
        /// </summary>
        public override string ErrorPort { get { return ApplicationName + " server port must be used for connection."; } }

        /// <summary>
        /// Строка "Access denied."
        /// </summary>
        public override string AccessDenied { get { return "Access denied."; } }

        /// <summary>
        /// Строка "Server not configured."
        /// </summary>
		public override string ServerNotConfigured { get { return "Server not configured."; } }

        /// <summary>
        /// Строка "Notice"
        /// </summary>
        public override string Notification { get { return "Notice"; } }

        /// <summary>
        /// Строка "Warning"
        /// </summary>
        public override string Warning { get { return "Warning"; } }

        /// <summary>
        /// Строка "Error "
        /// </summary>
        public override string Error { get { return "Error "; } }

        /// <summary>
        /// Строка "Authentification error."
        /// </summary>
        public override string AuthenticationError { get { return "Authentification error."; } }

        /// <summary>
        /// Строка "Simultaneous connection limit reached."
        /// </summary>
        public override string SessionLimitExcessErrorMsg { get { return "Simultaneous connection limit reached."; } }

        /// <summary>
        /// Строка "User access forbidden at this time."
        /// </summary>
        public override string SessionTimePeriodBanErrorMsg { get { return "User access forbidden at this time."; } }

        /// <summary>
        /// Строка "Input error"
        /// </summary>
        public override string InputError { get { return "Input error"; } }

        /// <summary>
        /// Строка "Inaccurate data entry"
        /// </summary>
        public override string InputIncorrect { get { return "Inaccurate data entry"; } }

        /// <summary>
        /// Строка "Enter a valid number"
        /// </summary>
        public override string InputFps { get { return "Enter a valid number"; } }

        /// <summary>
        /// Строка "Please wait"
        /// </summary>
        public override string PleaseWait { get { return "Please wait"; } }

        /// <summary>
        /// Строка "No" + System.Environment.NewLine + "connection"
        /// </summary>
        public override string NoConnect { get { return "No" + System.Environment.NewLine + "connection"; } }

        /// <summary>
        /// Строка "Connection denied. "
        /// </summary>
        public override string ConnectionRefusedError { get { return "Connection denied. "; } }

        /// <summary>
        /// Строка "Use Н.264 codec"
        /// </summary>
        public override string GpuAcceleration { get { return "Use Н.264 codec"; } }

        /// <summary>
        /// Строка "Using Н.264 codec for displaying video"
        /// </summary>
        public override string GpuAccelerationSummary { get { return "Using Н.264 codec for displaying video"; } }

        /// <summary>
        /// Строка "Save changes"
        /// </summary>
        public override string SaveChanges { get { return "Save changes"; } }

        /// <summary>
        /// Строка "Image"
        /// </summary>
        public override string Image { get { return "Image"; } }

        /// <summary>
        /// Строка "Automatic"
        /// </summary>
        public override string Automatic { get { return "Automatic"; } }

        /// <summary>
        /// Строка "Portrait"
        /// </summary>
        public override string Portrait { get { return "Portrait"; } }

        /// <summary>
        /// Строка "Landscape"
        /// </summary>
        public override string Landscape { get { return "Landscape"; } }

        /// <summary>
        /// Строка "Orientation"
        /// </summary>
        public override string Orientation { get { return "Orientation"; } }

        /// <summary>
        /// Строка "Select orientation"
        /// </summary>
        public override string SetOrientation { get { return "Select orientation"; } }

        /// <summary>
        /// Строка "Interface orientation setup"
        /// </summary>
        public override string SetInterfaceOrientation { get { return "Interface orientation setup"; } }

        /// <summary>
        /// Строка "Other"
        /// </summary>
        public override string Other { get { return "Other"; } }

        /// <summary>
        /// Строка "Localization"
        /// </summary>
        public override string MyLocalization { get { return "Localization"; } }

        /// <summary>
        /// Строка "Settings reset"
        /// </summary>
        public override string Reset { get { return "Settings reset"; } }

        /// <summary>
        /// Строка "Are you sure you wish to reset all settings ?"
        /// </summary>
        public override string ResetDialog { get { return "Are you sure you wish to reset all settings ?"; } }

        /// <summary>
        /// Строка "Resetting all user settings and recovery of default parameters"
        /// </summary>
        public override string ResetSummary { get { return "Resetting all user settings and recovery of default parameters"; } }

        /// <summary>
        /// Строка "Settings"
        /// </summary>
        public override string Settings { get { return "Settings"; } }

        /// <summary>
        /// Строка "Servers"
        /// </summary>
        public override string Servers { get { return "Servers"; } }

        /// <summary>
        /// Строка "Name "
        /// </summary>
        public override string Name { get { return "Name "; } }

        /// <summary>
        /// Строка "Options"
        /// </summary>
        public override string Options { get { return "Options"; } }

        /// <summary>
        /// Строка "Camera not selected"
        /// </summary>
        public override string CameraNotSelected { get { return "Camera not selected"; } }

        /// <summary>
        /// Строка "About"
        /// </summary>
        public override string About { get { return "About"; } }

        /// <summary>
        /// Строка "Full screen"
        /// </summary>
        public override string FullScreen { get { return "Full screen"; } }

        /// <summary>
        /// Строка "Hiding status panel when displaying video"
        /// </summary>
        public override string FullScreenSummary { get { return "Hiding status panel when displaying video"; } }

        /// <summary>
        /// Строка "Proportions"
        /// </summary>
        public override string Proportion { get { return "Proportions"; } }

        /// <summary>
        /// Строка "Video frame proportions"
        /// </summary>
        public override string FrameProportion { get { return "Video frame proportions"; } }

        /// <summary>
        /// Строка "Select mode of keeping proportions"
        /// </summary>
        public override string SetProportionMode { get { return "Select mode of keeping proportions"; } }

        /// <summary>
        /// Строка "Automatic"
        /// </summary>
        public override string Auto { get { return "Automatic"; } }

        /// <summary>
        /// Строка "Save"
        /// </summary>
        public override string Save { get { return "Save"; } }

        /// <summary>
        /// Строка "Stretch"
        /// </summary>
        public override string NotSave { get { return "Stretch"; } }

        /// <summary>
        /// Строка "Sleep disable"
        /// </summary>
        public override string NotSleep { get { return "Sleep disable"; } }

        /// <summary>
        /// Строка "Sleep mode disable"
        /// </summary>
        public override string NotSleepLong { get { return "Sleep mode disable"; } }

        /// <summary>
        /// Строка "Display turoff not performed. Warning: heavy use of battery"
        /// </summary>
        public override string NotSleepSummary { get { return "Display turoff not performed. Warning: heavy use of battery"; } }

        /// <summary>
        /// Строка "Frame rate"
        /// </summary>
        public override string Fps { get { return "Frame rate"; } }

        /// <summary>
        /// Строка "Frame change rate per unit time"
        /// </summary>
        public override string FpsSummary { get { return "Frame change rate per unit time"; } }

        /// <summary>
        /// Строка "Frames per second (1-30)"
        /// </summary>
        public override string FpsTitle { get { return "Frames per second (1-30)"; } }

        /// <summary>
        /// Строка "Frames per second (1-10)"
        /// </summary>
        public override string FpsTitleMulti { get { return "Frames per second (1-10)"; } }

        /// <summary>
        /// Строка "OK"
        /// </summary>
        public override string Ok { get { return "OK"; } }

        /// <summary>
        /// Строка "Cancel"
        /// </summary>
        public override string Cancel { get { return "Cancel"; } }

        /// <summary>
        /// Строка "Change"
        /// </summary>
        public override string Edit { get { return "Change"; } }

        /// <summary>
        /// Строка "Connect"
        /// </summary>
        public override string Connect { get { return "Connect"; } }

        /// <summary>
        /// Строка "Disconnect"
        /// </summary>
        public override string Disconnect { get { return "Disconnect"; } }

        /// <summary>
        /// Строка "Delete"
        /// </summary>
        public override string Remove { get { return "Delete"; } }

        /// <summary>
        /// Строка "Back"
        /// </summary>
        public override string Back { get { return "Back"; } }

        /// <summary>
        /// Строка "Archive playback stopped"
        /// </summary>
        public override string StopArchive { get { return "Archive playback stopped"; } }

        /// <summary>
        /// Строка "0.1x"
        /// </summary>
        public override string Speed01 { get { return "0.1x"; } }

        /// <summary>
        /// Строка "0.2x"
        /// </summary>
        public override string Speed02 { get { return "0.2x"; } }

        /// <summary>
        /// Строка "Date and time selection"
        /// </summary>
        public override string SelectionDateTime { get { return "Date and time selection"; } }

        /// <summary>
        /// Строка "0.5х"
        /// </summary>
        public override string Speed05Short { get { return "0.5х"; } }

        /// <summary>
        /// Строка "1х"
        /// </summary>
        public override string Speed1Short { get { return "1х"; } }

        /// <summary>
        /// Строка "2х"
        /// </summary>
        public override string Speed2Short { get { return "2х"; } }

        /// <summary>
        /// Строка "0.5х (slower)"
        /// </summary>
        public override string Speed05 { get { return "0.5х (slower)"; } }

        /// <summary>
        /// Строка "1х (normal)"
        /// </summary>
        public override string Speed1 { get { return "1х (normal)"; } }

        /// <summary>
        /// Строка "2х (faster)"
        /// </summary>
        public override string Speed2 { get { return "2х (faster)"; } }

        /// <summary>
        /// Строка "5x"
        /// </summary>
        public override string Speed5 { get { return "5x"; } }

        /// <summary>
        /// Строка "10x"
        /// </summary>
        public override string Speed10 { get { return "10x"; } }

        /// <summary>
        /// Строка "20x"
        /// </summary>
        public override string Speed20 { get { return "20x"; } }

        /// <summary>
        /// Строка "Last" + System.Environment.NewLine + "frame"
        /// </summary>
        public override string LastFrame { get { return "Last" + System.Environment.NewLine + "frame"; } }

        /// <summary>
        /// Строка "Recording to archive turned off for this camera"
        /// </summary>
        public override string ArchiveDisable { get { return "Recording to archive turned off for this camera"; } }

        /// <summary>
        /// Строка "Archive access denied"
        /// </summary>
        public override string NoAccessToArchive { get { return "Archive access denied"; } }

        /// <summary>
        /// Строка "Digital zoom"
        /// </summary>
        public override string Zoom { get { return "Digital zoom"; } }

        /// <summary>
        /// Строка "Switch video stream"
        /// </summary>
        public override string SwitchVideoStream { get { return "Switch video stream"; } }

        /// <summary>
        /// Строка "Save frame"
        /// </summary>
        public override string SaveFrame { get { return "Save frame"; } }

        /// <summary>
        /// Строка "Saved to gallery"
        /// </summary>
        public override string SaveToGallery { get { return "Saved to gallery"; } }

        /// <summary>
        /// Строка "Yes"
        /// </summary>
        public override string Yes { get { return "Yes"; } }

        /// <summary>
        /// Строка "No"
        /// </summary>
        public override string No { get { return "No"; } }

        /// <summary>
        /// Строка "Select language:"
        /// </summary>
        public override string SelectLanguage { get { return "Select language:"; } }

        /// <summary>
        /// Строка "Ready"
        /// </summary>
        public override string Done { get { return "Ready"; } }

        /// <summary>
        /// Строка "Date"
        /// </summary>
        public override string Date { get { return "Date"; } }

        /// <summary>
        /// Строка "Time"
        /// </summary>
        public override string Time { get { return "Time"; } }

        /// <summary>
        /// Строка "Select orientation:"
        /// </summary>
        public override string SelectOrientation { get { return "Select orientation:"; } }

        /// <summary>
        /// Строка "Select mode:"
        /// </summary>
        public override string Select { get { return "Select mode:"; } }

        /// <summary>
        /// Строка "Русский"
        /// </summary>
        public override string Russian { get { return "Русский"; } }

        /// <summary>
        /// Строка "English"
        /// </summary>
        public override string English { get { return "English"; } }

        /// <summary>
        /// Строка "Polski"
        /// </summary>
        public override string Polish { get { return "Polski"; } }

        /// <summary>
        /// Строка "Language"
        /// </summary>
        public override string LanguageCaption { get { return "Language"; } }

        /// <summary>
        /// Строка "Select language"
        /// </summary>
        public override string SetLanguage { get { return "Select language"; } }

        /// <summary>
        /// Строка "Interface language setting"
        /// </summary>
		public override string LanguageSummary { get { return "Interface language setting"; } }

        /// <summary>
        /// Строка "This function is only available during Mjpeg video stream playback"
        /// </summary>
        public override string ScreenshotsAreNotAvaible { get { return "This function is only available during Mjpeg video stream playback"; } }

        /// <summary>
        /// Строка "Guard"
        /// </summary>
        public override string OnGuard { get { return "Guard"; } }

        /// <summary>
        /// Строка "Secure connection"
        /// </summary>
        public override string UseSsl { get { return "Secure connection"; } }

        /// <summary>
        /// Строка "Active Directory user"
        /// </summary>
        public override string UseActiveDirectory { get { return "Active Directory user"; } }

        /// <summary>
        /// Строка "SSL port"
        /// </summary>
        public override string SslPort { get { return "SSL port"; } }

        /// <summary>
        /// Строка "Server not found"
        /// </summary>
        public override string ServerNotFound { get { return "Server not found"; } }

        /// <summary>
        /// Строка "No" + System.Environment.NewLine + "authorization"
        /// </summary>
        public override string NoAuthorization { get { return "No" + System.Environment.NewLine + "authorization"; } }

		/// <summary>
		/// Строка "Mobile device connection forbidden."
		/// </summary>
		public override string MobileDevicesAreNotAllowedError { get { return "Mobile device connection forbidden. "; } }

        /// <summary>
        /// Строка "Selected:"
        /// </summary>
        public override string Selected { get { return "Selected:"; } }

        /// <summary>
        /// Строка "In alphabetical order"
        /// </summary>
        public override string AlphabeticOrder { get { return "In alphabetical order"; } }

        /// <summary>
        /// Строка "By the order in configuration"
        /// </summary>
        public override string ConfigurationOrder { get { return "By the order in configuration"; } }

        /// <summary>
        /// Строка "Sort cameras:"
        /// </summary>
        public override string Sorting { get { return "Sort cameras:"; } }

        /// <summary>
        /// Строка "Undo camera selection?"
        /// </summary>
        public override string ClearSelection { get { return "Undo camera selection?"; } }

        /// <summary>
        /// Строка "Cameras"
        /// </summary>
        public override string Cameras { get { return "Cameras"; } }

        /// <summary>
        /// Строка "Sort"
        /// </summary>
        public override string SortingAbbreviated { get { return "Sort"; } }

        /// <summary>
        /// Строка "Fill grid"
        /// </summary>
        public override string FillGrid { get { return "Fill grid"; } }

        /// <summary>
        /// Строка "Undo selection"
        /// </summary>
        public override string RemoveSelection { get { return "Undo selection"; } }

        /// <summary>
        /// Строка "Collapse all"
        /// </summary>
        public override string CollapseAll { get { return "Collapse all"; } }

        /// <summary>
        /// Строка "Expand all"
        /// </summary>
        public override string ExpandAll { get { return "Expand all"; } }

        /// <summary>
        /// Строка "Maximum number of cameras already selected"
        /// </summary>
        public override string AlreadySelected { get { return "Maximum number of cameras already selected"; } }

        /// <summary>
        /// Строка "Search"
        /// </summary>
        public override string Search { get { return "Search"; } }

        /// <summary>
        /// Строка "Select"
        /// </summary>
        public override string Select2 { get { return "Select"; } }

        /// <summary>
        /// Строка "Collapse"
        /// </summary>
        public override string Collapse { get { return "Collapse"; } }

        /// <summary>
        /// Строка "Expand"
        /// </summary>
        public override string Expand { get { return "Expand"; } }

        /// <summary>
        /// Строка "No cameras selected"
        /// </summary>
        public override string NoCamerasSelected { get { return "No cameras selected"; } }

        /// <summary>
        /// Строка "Select at least one camera"
        /// </summary>
        public override string SelectAtLeastOneCamera { get { return "Select at least one camera"; } }

        /// <summary>
        /// Строка "to archive"
        /// </summary>
        public override string GoToArchive { get { return "to archive"; } }

        /// <summary>
        /// Строка "to camera"
        /// </summary>
        public override string GoToCamera { get { return "to camera"; } }

        /// <summary>
        /// Строка "Action: "
        /// </summary>
        public override string PickAction { get { return "Action: "; } }

        /// <summary>
        /// Строка " notifications not viewed"
        /// </summary>
        public override string NotViewedNotifications { get { return " notifications not viewed"; } }

        /// <summary>
        /// Строка "Push-notifications: error at registration on server"
        /// </summary>
        public override string RegisterForPushNotificationsError { get { return "Push-notifications: error at registration on server"; } }

        /// <summary>
        /// Строка "Push-notifications log"
        /// </summary>
        public override string PushLogtitle { get { return "Push-notifications log"; } }

        /// <summary>
        /// Строка "Received push-notifications are shown here. No notifications at the moment."
        /// </summary>
        public override string PushLogDescription { get { return "Received push-notifications are shown here. No notifications at the moment."; } }

        /// <summary>
        /// Строка "more"
        /// </summary>
        public override string More { get { return "more"; } }

        /// <summary>
        /// Строка "Log"
        /// </summary>
        public override string Log { get { return "Log"; } }

        /// <summary>
        /// Строка "Delete all"
        /// </summary>
        public override string ClearLog { get { return "Delete all"; } }

        /// <summary>
        /// Строка "Servers"
        /// </summary>
        public override string ServersList { get { return "Servers"; } }

        /// <summary>
        /// Строка "Select"
        /// </summary>
        public override string ChooseCamera { get { return "Select"; } }

        /// <summary>
        /// Строка "Change camera"
        /// </summary>
        public override string ChangeCamera { get { return "Change camera"; } }

        /// <summary>
        /// Строка "Hide"
        /// </summary>
        public override string HideCamera { get { return "Hide"; } }

        /// <summary>
        /// Строка "Server configuration reading error"
        /// </summary>
        public override string ParseConfigurationError { get { return "Server configuration reading error"; } }

        /// <summary>
        /// Строка "Server configuration query error"
        /// </summary>
        public override string RetreiveConfigurationError { get { return "Server configuration query error"; } }

        /// <summary>
        /// Строка "Failure to get server from database"
        /// </summary>
        public override string FailedToReadServerFromDb { get { return "Failure to get server from database"; } }

        /// <summary>
        /// Строка "Channel tree creation error"
        /// </summary>
        public override string FailedToCreateChannelsTree { get { return "Channel tree creation error"; } }

        /// <summary>
        /// Строка "Demo access"
        /// </summary>
        public override string DemoAccess { get { return "Demo access"; } }

        /// <summary>
        /// Строка "Edit server"
        /// </summary>
        public override string EditServer { get { return "Edit server"; } }

        /// <summary>
        /// Строка "System control"
        /// </summary>
        public override string ConfigureSystems { get { return "System control"; } }

        /// <summary>
        /// Строка "Cloud login"
        /// </summary>
        public override string AddSystem { get { return "Cloud login"; } }

        /// <summary>
        /// Строка "Edit system"
        /// </summary>
        public override string EditSystem { get { return "Edit system"; } }

        /// <summary>
        /// Строка "Number of frames per second"
        /// </summary>
        public override string FpsPickerTitle { get { return "Number of frames per second"; } }

        /// <summary>
        /// Строка "Frames per second in multipicture"
        /// </summary>
        public override string PrefFpsMultipictureTitle { get { return "Frames per second in multipicture"; } }

        /// <summary>
        /// Строка "Frames per second while watching video in multipicture mode"
        /// </summary>
        public override string PrefFpsMultipictureSummary { get { return "Frames per second while watching video in multipicture mode"; } }

        /// <summary>
        /// Строка "Frames per second in full screen mode"
        /// </summary>
        public override string PrefFpFullscreenTitle { get { return "Frames per second in full screen mode"; } }

        /// <summary>
        /// Строка "Frames per second when watching video in full screen mode"
        /// </summary>
        public override string PrefFpsFullscreenSummary { get { return "Frames per second when watching video in full screen mode"; } }

        /// <summary>
        /// Строка "Reencoding"
        /// </summary>
        public override string PrefTranscodingTitle { get { return "Reencoding"; } }

        /// <summary>
        /// Строка "Always reencode video stream to MJPEG"
        /// </summary>
        public override string PrefTranscodingSummary { get { return "Always reencode video stream to MJPEG"; } }

        /// <summary>
        /// Строка "Video proportions"
        /// </summary>
        public override string PrefProportionsTitle { get { return "Video proportions"; } }

        /// <summary>
        /// Строка "Delete server info and apply default settings"
        /// </summary>
        public override string PrefResetSummary { get { return "Delete server info and apply default settings"; } }

        /// <summary>
        /// Строка "Settings reset"
        /// </summary>
        public override string PrefResetTitle { get { return "Settings reset"; } }

        /// <summary>
        /// Строка "Forbid device to enter sleep mode. Attention: high energy use"
        /// </summary>
        public override string PrefWakeLockSummary { get { return "Forbid device to enter sleep mode. Attention: high energy use"; } }

        /// <summary>
        /// Строка "Sleep inhibit"
        /// </summary>
        public override string PrefWakeLockTitle { get { return "Sleep inhibit"; } }

        /// <summary>
        /// Строка "Hide status bar in full screen mode"
        /// </summary>
        public override string PrefHideBarSummary { get { return "Hide status bar in full screen mode"; } }

        /// <summary>
        /// Строка "Status bar"
        /// </summary>
        public override string PrefHideBarTitle { get { return "Status bar"; } }

        /// <summary>
        /// Строка "Application language"
        /// </summary>
        public override string PrefLanguageTitle { get { return "Application language"; } }

        /// <summary>
        /// Строка "Send message to technical support"
        /// </summary>
        public override string PrefFeedbackSummary { get { return "Send message to technical support"; } }

        /// <summary>
        /// Строка "Feedback"
        /// </summary>
        public override string PrefFeedbackTitle { get { return "Feedback"; } }

        /// <summary>
        /// Строка "Version"
        /// </summary>
        public override string PrefVersionTitle { get { return "Version"; } }

        /// <summary>
        /// Строка "Image"
        /// </summary>
        public override string PrefCategoryImage { get { return "Image"; } }

        /// <summary>
        /// Строка "Other"
        /// </summary>
        public override string PrefCategoryOther { get { return "Other"; } }

        /// <summary>
        /// Строка "About"
        /// </summary>
        public override string PrefCategoryAbout { get { return "About"; } }

        /// <summary>
        /// Строка "Viewing"
        /// </summary>
        public override string MenuViewTitle { get { return "Viewing"; } }

        /// <summary>
        /// Строка "Cameras"
        /// </summary>
        public override string MenuCamerasTitle { get { return "Cameras"; } }

        /// <summary>
        /// Строка "Views"
        /// </summary>
        public override string MenuViewsTitle { get { return "Views"; } }

        /// <summary>
        /// Строка "Views and profiles"
        /// </summary>
        public override string MenuViewsAndProfilesTitle { get { return "Views and profiles"; } }

        /// <summary>
        /// Строка "Notifications"
        /// </summary>
        public override string MenuNotificationsTitle { get { return "Notifications"; } }

        /// <summary>
        /// Строка "Settings"
        /// </summary>
        public override string MenuSettingsTitle { get { return "Settings"; } }

        /// <summary>
        /// Строка "Edit"
        /// </summary>
        public override string MenuEditTitle { get { return "Edit"; } }

        /// <summary>
        /// Строка "Select"
        /// </summary>
        public override string MenuChooseTitle { get { return "Select"; } }

        /// <summary>
        /// Строка "Delete"
        /// </summary>
        public override string MenuDeleteTitle { get { return "Delete"; } }

        /// <summary>
        /// Строка "Connect"
        /// </summary>
        public override string MenuConnectTitle { get { return "Connect"; } }

        /// <summary>
        /// Строка "Disconnect"
        /// </summary>
        public override string MenuDisconnectTitle { get { return "Disconnect"; } }

        /// <summary>
        /// Строка "Automatic connection"
        /// </summary>
        public override string MenuAutoconnectTitle { get { return "Automatic connection"; } }

        /// <summary>
        /// Строка "Video surveillance system name"
        /// </summary>
        public override string SurveillanceSystemNameHint { get { return "Video surveillance system name"; } }

        /// <summary>
        /// Строка "IP address or server domain name"
        /// </summary>
        public override string IpAddressOrDomainNameHint { get { return "IP address or server domain name"; } }

        /// <summary>
        /// Строка "Server port"
        /// </summary>
        public override string ServerPortHint { get { return "Server port"; } }

        /// <summary>
        /// Строка "Secure connection"
        /// </summary>
        public override string SslHint { get { return "Secure connection"; } }

        /// <summary>
        /// Строка "Connect at application launch"
        /// </summary>
        public override string AutoconnectHint { get { return "Connect at application launch"; } }

        /// <summary>
        /// Строка "Get push-notifications"
        /// </summary>
        public override string ReceivePushHint { get { return "Get push-notifications"; } }

        /// <summary>
        /// Строка "User name or E-Mail"
        /// </summary>
        public override string UserNameHint { get { return "User name or E-Mail"; } }

        /// <summary>
        /// Строка "Password"
        /// </summary>
        public override string PasswordHint { get { return "Password"; } }

        /// <summary>
        /// Строка "Active Directory user"
        /// </summary>
        public override string ActiveDirectoryHint { get { return "Active Directory user"; } }

        /// <summary>
        /// Строка "Connecting ..."
        /// </summary>
        public override string Connecting { get { return "Connecting ..."; } }

        /// <summary>
        /// Строка "Video quality"
        /// </summary>
        public override string ChooseVideoStream { get { return "Video quality"; } }

        /// <summary>
        /// Строка "High"
        /// </summary>
        public override string MainStream { get { return "High"; } }

        /// <summary>
        /// Строка "Medium"
        /// </summary>
        public override string AlternativeStream { get { return "Medium"; } }

        /// <summary>
        /// Строка "Low"
        /// </summary>
        public override string MobileStream { get { return "Low"; } }

        /// <summary>
        /// Строка "Select date"
        /// </summary>
        public override string ChooseDate { get { return "Select date"; } }

        /// <summary>
        /// Строка "No archived frames"
        /// </summary>
        public override string NoArchive { get { return "No archived frames"; } }

        /// <summary>
        /// Строка "Video system"
        /// </summary>
        public override string SurveillanceSystemDefaultName { get { return "Video system"; } }

        /// <summary>
        /// Строка "End of archive"
        /// </summary>
        public override string ArchiveEnded { get { return "End of archive"; } }

        /// <summary>
        /// Строка "User blocked"
        /// </summary>
        public override string UserBlocked { get { return "User blocked"; } }

        /// <summary>
        /// Строка "Today"
        /// </summary>
        public override string Today { get { return "Today"; } }

        /// <summary>
        /// Строка "Yesterday"
        /// </summary>
        public override string Yesterday { get { return "Yesterday"; } }

        /// <summary>
        /// Строка "Earlier"
        /// </summary>
        public override string Earlier { get { return "Earlier"; } }

        /// <summary>
        /// Строка "Unable to save screenshot"
        /// </summary>
        public override string UnableToSaveScreenshot { get { return "Unable to save screenshot"; } }

        /// <summary>
        /// Строка "Click to open screenshot"
        /// </summary>
        public override string ClickToOpenScreenshot { get { return "Click to open screenshot"; } }

        /// <summary>
        /// Строка "Профили" 
        /// </summary>
        public override string Profiles { get { return "Profiles"; } }

        /// <summary>
        /// Строка "1 camera" 
        /// </summary>
        public override string Profile1 { get { return "1 camera"; } }

        /// <summary>
        /// Строка "2 cameras" 
        /// </summary>
        public override string Profile2 { get { return "2 cameras"; } }

        /// <summary>
        /// Строка "4 cameras" 
        /// </summary>
        public override string Profile4 { get { return "4 cameras"; } }

        /// <summary>
        /// Строка "6 cameras" 
        /// </summary>
        public override string Profile3x2 { get { return "6 cameras"; } }

        /// <summary>
        /// Строка "6 cameras" 
        /// </summary>
        public override string Profile6 { get { return "6 cameras"; } }

        /// <summary>
        /// Строка "7 cameras" 
        /// </summary>
        public override string Profile7 { get { return "7 cameras"; } }

        /// <summary>
        /// Строка "8 cameras" 
        /// </summary>
        public override string Profile4x2 { get { return "8 cameras"; } }

        /// <summary>
        /// Строка "8 cameras" 
        /// </summary>
        public override string Profile8 { get { return "8 cameras"; } }

        /// <summary>
        /// Строка "9 cameras" 
        /// </summary>
        public override string Profile9 { get { return "9 cameras"; } }

        /// <summary>
        /// Строка "10 cameras" 
        /// </summary>
        public override string Profile10 { get { return "10 cameras"; } }

        /// <summary>
        /// Строка "12 cameras" 
        /// </summary>
        public override string Profile12 { get { return "12 cameras"; } }

        /// <summary>
        /// Строка "13 cameras" 
        /// </summary>
        public override string Profile13 { get { return "13 cameras"; } }

        /// <summary>
        /// Строка "16 cameras" 
        /// </summary>
        public override string Profile16 { get { return "16 cameras"; } }

        /// <summary>
        /// Строка "17 cameras" 
        /// </summary>
        public override string Profile17 { get { return "17 cameras"; } }

        /// <summary>
        /// Строка "20 cameras" 
        /// </summary>
        public override string Profile20 { get { return "20 cameras"; } }

        /// <summary>
        /// Строка "24 cameras" 
        /// </summary>
        public override string Profile24 { get { return "24 cameras"; } }

        /// <summary>
        /// Строка "25 cameras" 
        /// </summary>
        public override string Profile25 { get { return "25 cameras"; } }

        /// <summary>
        /// Строка "30 cameras" 
        /// </summary>
        public override string Profile30 { get { return "30 cameras"; } }

        /// <summary>
        /// Строка "36 cameras" 
        /// </summary>
        public override string Profile36 { get { return "36 cameras"; } }

        /// <summary>
        /// Строка "64 cameras" 
        /// </summary>
        public override string Profile64 { get { return "64 cameras"; } }

        /// <summary>
        /// Строка "100 cameras" 
        /// </summary>
        public override string Profile100 { get { return "100 cameras"; } }

        /// <summary>
        /// Строка "110 cameras" 
        /// </summary>
        public override string Profile110 { get { return "110 cameras"; } }

        /// <summary>
        /// Строка "4 cameras" 
        /// </summary>
        public override string Profile1x4 { get { return "4 cameras"; } }

        /// <summary>
        /// Строка "256 cameras" 
        /// </summary>
        public override string Profile256 { get { return "256 cameras"; } }

        /// <summary>
        /// Строка "262 cameras" 
        /// </summary>
        public override string Profile262 { get { return "262 cameras"; } }

        /// <summary>
        /// Строка "8 cameras" 
        /// </summary>
        public override string Profile2x4 { get { return "8 cameras"; } }

        /// <summary>
        /// Строка "132 cameras" 
        /// </summary>
        public override string Profile12x11 { get { return "132 cameras"; } }

        /// <summary>
        /// Строка "Import views" 
        /// </summary>
        public override string ImportViews { get { return "Import views"; } }

        /// <summary>
        /// Строка "List" 
        /// </summary>
        public override string List { get { return "List"; } }

        /// <summary>
        /// Строка "Load shared views" 
        /// </summary>
        public override string ImportProfilesAction { get { return "Load shared views"; } }

        /// <summary>
        /// Строка "Create new view" 
        /// </summary>
        public override string CreateViewAction { get { return "Create new view"; } }

        /// <summary>
        /// Строка "No shared views. Pull down to refresh." 
        /// </summary>
        public override string NoProfilesPlaceholderText { get { return "No shared views. Pull down to refresh."; } }

        /// <summary>
        /// Строка "Select all" 
        /// </summary>
        public override string SelectAll { get { return "Select all"; } }

        /// <summary>
        /// Строка "Camera" 
        /// </summary>
        public override string Camera { get { return "Camera"; } }

        /// <summary>
        /// Строка "Deletion" 
        /// </summary>
        public override string Deletion { get { return "Deletion"; } }

        /// <summary>
        /// Строка "Cancel" 
        /// </summary>
        public override string ToCancel { get { return "Cancel"; } }

        /// <summary>
        /// Строка "Delete selected views" 
        /// </summary>
        public override string DeleteSelectedGrids { get { return "Delete selected views"; } }

        /// <summary>
        /// Строка "Select views" 
        /// </summary>
        public override string SelectGrids { get { return "Select views"; } }

        /// <summary>
        /// Строка "camera" 
        /// </summary>
        public override string CamerasTitleEndsOn1 { get { return "camera"; } }

        /// <summary>
        /// Строка "cameras" 
        /// </summary>
        public override string CamerasTitleEndsOn2To4 { get { return "cameras"; } }

        /// <summary>
        /// Строка "cameras" 
        /// </summary>
        public override string CamerasTitleEndsOn5To0 { get { return "cameras"; } }

        /// <summary>
        /// Строка "Allow" 
        /// </summary>
        public override string Allow { get { return "Allow"; } }

        /// <summary>
        /// Строка "Refuse" 
        /// </summary>
        public override string Deny { get { return "Refuse"; } }

        /// <summary>
        /// Строка "To ensure that " + ApplicationName + " becomes better with each update" 
        /// </summary>
        public override string AgreementTitle { get { return "To ensure that " + ApplicationName + " becomes better with each update"; } }

        /// <summary>
        /// Строка "We would like to collect " 
        /// </summary>
        public override string AgreementPart1 { get { return "We would like to collect "; } }

        /// <summary>
        /// Строка "anonymized " 
        /// </summary>
        public override string AgreementPart2 { get { return "anonymized "; } }

        /// <summary>
        /// Строка "information about usage of the application in your device in the form of the anonymous error and statistics reports. " 
        /// </summary>
        public override string AgreementPart3 { get { return "information about usage of the application in your device in the form of the anonymous error and statistics reports. "; } }

        /// <summary>
        /// Строка "To learn more… " 
        /// </summary>
        public override string AgreementPart4 { get { return "To learn more… "; } }

        /// <summary>
        /// Строка "You will be able to change your decision anytime in the settings. " 
        /// </summary>
        public override string AgreementPart5 { get { return "You will be able to change your decision anytime in the settings. "; } }

        /// <summary>
        /// Строка "Agreement" 
        /// </summary>
        public override string AgreementAdvancedTitle { get { return "Agreement\n\n"; } }

        /// <summary>
        /// Строка "By agreeing to send anonymized data, you allow us to collect, save and use information about your work in the app. We will process this information strictly in the accordance with the " 
        /// </summary>
        public override string AgreementAdvancedPart1 { get { return "\nBy agreeing to send anonymized data, you allow us to collect, save and use information about your work in the app. We will process this information strictly in the accordance with the "; } }

        /// <summary>
        /// Строка "Confidentiality Policy " 
        /// </summary>
        public override string AgreementAdvancedPart2 { get { return "Confidentiality Policy "; } }

        /// <summary>
        /// Строка "By allowing us to collect statistics, you confirm that you have read and accepted the present Agreement. " 
        /// </summary>
        public override string AgreementAdvancedPart3 { get { return "Contoso Ltd. By allowing us to collect statistics, you confirm that you have read and accepted the present Agreement. "; } }

        /// <summary>
        /// Строка "Information that we collect" 
        /// </summary>
        public override string AgreementAdvancedPart4 { get { return "\n\nInformation that we collect"; } }

        /// <summary>
        /// Строка "We gather statistics regarding the actions you perform in the " + ApplicationName + " application and some electronic data, namely: " 
        /// </summary>
        public override string AgreementAdvancedPart5 { get { return "\nWe gather statistics regarding the actions you perform in the " + ApplicationName + " application and some electronic data, namely: \n"; } }

        /// <summary>
        /// Строка "We save anonymized information using the AppMetrica service and use it to improve the performance and usability of the application. It is the only goal of gathering statistics in the application. " 
        /// </summary>
        public override string AgreementAdvancedPart6 { get { return "We save anonymized information using the AppMetrica service and use it to improve the performance and usability of the application. It is the only goal of gathering statistics in the application. "; } }

        /// <summary>
        /// Строка "Updates of the Policy and the Agreement " 
        /// </summary>
        public override string AgreementAdvancedPart7 { get { return "\n\nUpdates of the Policy and the Agreement "; } }

        /// <summary>
        /// Строка " reserves the right to periodically update and modify the Agreement or any other documents references to which are included into this document. You will always be able to find " 
        /// </summary>
        public override string AgreementAdvancedPart8 { get { return "\nContoso Ltd reserves the right to periodically update and modify the Agreement or any other documents references to which are included into this document. You will always be able to find "; } }

        /// <summary>
        /// Строка "the latest version of the documents" 
        /// </summary>
        public override string AgreementAdvancedPart9 { get { return "the latest version of the documents"; } }

        /// <summary>
        /// Строка " on the " + ApplicationName + " web site." 
        /// </summary>
        public override string AgreementAdvancedPart10 { get { return " on the " + ApplicationName + " web site."; } }

        /// <summary>
        /// Строка "Contact data" 
        /// </summary>
        public override string AgreementAdvancedPart11 { get { return "\n\nContact data"; } }

        /// <summary>
        /// Строка "To obtain more detailed information, see the full version of the company's " 
        /// </summary>
        public override string AgreementAdvancedPart12 { get { return "\nTo obtain more detailed information, see the full version of the company's "; } }

        /// <summary>
        /// Строка "Confidentiality Policy" 
        /// </summary>
        public override string AgreementAdvancedPart13 { get { return "Confidentiality Policy"; } }

        /// <summary>
        /// Строка " as regards personal data processing." 
        /// </summary>
        public override string AgreementAdvancedPart14 { get { return " as regards personal data processing."; } }

        /// <summary>
        /// Строка "current location (determination of approximate location)" 
        /// </summary>
        public override string AgreementBulletListPart1 { get { return "current location (determination of approximate location)\n"; } }

        /// <summary>
        /// Строка "number of entries to the application" 
        /// </summary>
		public override string AgreementBulletListPart2 { get { return "number of entries to the application\n"; } }

        /// <summary>
        /// Строка "type of device" 
        /// </summary>
        public override string AgreementBulletListPart3 { get { return "type of device\n"; } }

        /// <summary>
        /// Строка "operation system version" 
        /// </summary>
        public override string AgreementBulletListPart4 { get { return "operation system version\n"; } }

        /// <summary>
        /// Строка "session time" 
        /// </summary>
        public override string AgreementBulletListPart5 { get { return "session time\n"; } }

        /// <summary>
        /// Строка "application version" 
        /// </summary>
        public override string AgreementBulletListPart6 { get { return "application version\n"; } }

        /// <summary>
        /// Строка "gestures, taps" 
        /// </summary>
        public override string AgreementBulletListPart7 { get { return "gestures, taps\n"; } }

        /// <summary>
        /// Строка "error logs and other diagnostics data" 
        /// </summary>
        public override string AgreementBulletListPart8 { get { return "error logs and other diagnostics data\n"; } }

        /// <summary>
        /// Строка "Uneditable view" 
        /// </summary>
        public override string NonEditableView { get { return "Uneditable view"; } }

        /// <summary>
        /// Строка "Editing impossible" 
        /// </summary>
        public override string ChangesAreProhibited { get { return "Editing impossible"; } }

        /// <summary>
        /// Строка "View was loaded from server" 
        /// </summary>
        public override string CurrentViewIsServerView { get { return "View was loaded from server"; } }

        /// <summary>
        /// Строка "Понятно" 
        /// </summary>
        public override string Alright { get { return "Understood"; } }

        /// <summary>
        /// Строка "Unable to save screenshot. Please allow storage access" 
        /// </summary>
        public override string StoragePermissionDenied { get { return "Unable to save screenshot. Please allow storage access"; } }

        /// <summary>
        /// Строка "Sound" 
        /// </summary>
        public override string Sound { get { return "Sound"; } }

        /// <summary>
        /// Строка "Mobile application security level is higher than the one the server is able to provide. Disable the Secure Connection option in the settings of mobile application, or update the server to the latest version." 
        /// </summary>
        public override string HttpsNotSupported { get { return "Mobile application security level is higher than the one the server is able to provide. Disable the Secure Connection option in the settings of mobile application, or update the server to the latest version."; } }

        /// <summary>
        /// Строка "Run the task" 
        /// </summary>
        public override string StartScenario { get { return "Run the task"; } }

        /// <summary>
        /// Строка "Task sent to server" 
        /// </summary>
        public override string StartedScenario { get { return "Task sent to server"; } }

        /// <summary>
        /// Строка "Run {0}?" 
        /// </summary>
        public override string UserScenarioWarningDialogTitle { get { return "Run {0}?"; } }

        /// <summary>
        /// Строка "Confirm the action." 
        /// </summary>
        public override string UserScenarioWarningDialogDescription { get { return "Confirm the action."; } }

        /// <summary>
        /// Строка "Run" 
        /// </summary>
        public override string Launch { get { return "Run"; } }

        /// <summary>
        /// Строка "Review" 
        /// </summary>
        public override string Review { get { return "Review"; } }

        /// <summary>
        /// Строка "Rating" 
        /// </summary>
		public override string Rating { get { return "Rating"; } }

        /// <summary>
        /// Строка "Thank you!" 
        /// </summary>
        public override string ThankForFeedback { get { return "Thank you!"; } }

        /// <summary>
        /// Строка "Soon " + ApplicationName + " will become as convenient as you like it to be." 
        /// </summary>
		public override string Slogan { get { return "Soon " + ApplicationName + " will become as convenient as you like it to be."; } }

        /// <summary>
        /// Строка "Do you like " + ApplicationName + "?" 
        /// </summary>
        public override string LikeMc { get { return "Do you like " + ApplicationName + "?"; } }

        /// <summary>
        /// Строка "Please rate the app, it will help us to make it better." 
        /// </summary>
        public override string PleaseRateApp { get { return "Please rate the app, it will help us to make it better."; } }

        /// <summary>
        /// Строка "Rate" 
        /// </summary>
        public override string Rate { get { return "Rate"; } }

        /// <summary>
        /// Строка "Do not show again" 
        /// </summary>
        public override string DoNotShowAgain { get { return "Do not show again"; } }

        /// <summary>
        /// Строка "Hide" 
        /// </summary>
        public override string Hide { get { return "Hide"; } }

        /// <summary>
        /// Строка "Suggestions for developers" 
        /// </summary>
        public override string DeveloperFeedback { get { return "Suggestions for developers"; } }

        /// <summary>
        /// Строка "Rate App" 
        /// </summary>
		public override string RateApp { get { return "Rate App"; } }

        /// <summary>
        /// Строка "Sending data" 
        /// </summary>
        public override string PrefMetricaTitle { get { return "Sending data"; } }

        /// <summary>
        /// Строка "Collecting anonymous statistics" 
        /// </summary>
        public override string PrefMetricaSummary { get { return "Collecting anonymous statistics"; } }

        /// <summary>
        /// Строка "Influence the number of stars " + ApplicationName + " has or share one's opinion with other users" 
        /// </summary>
		public override string RateAppDescription { get { return "Influence the number of stars " + ApplicationName + " has or share one's opinion with other users"; } }

        /// <summary>
        /// Строка "Get Account" 
        /// </summary>
        public override string GetAccount { get { return "Get Account"; } }

        /// <summary>
        /// Строка "Login to Cloud" 
        /// </summary>
        public override string LoginToCloud { get { return "Login to Cloud"; } }

        /// <summary>
        /// Строка "My Account" 
        /// </summary>
        public override string MyAccount { get { return "My Account"; } }

        /// <summary>
        /// Строка "You have no cameras available" 
        /// </summary>
        public override string NoCamerasAvailable { get { return "You have no cameras available"; } }

        /// <summary>
        /// Строка "Онлайн видеонаблюдение с интеллектуальной аналитикой на базе передовой платформы" 
        /// </summary>
        public override string CloudDescription { get { return "Online video surveillance with intelligent analytics based on an advanced platform"; } }

        /// <summary>
        /// Строка "Облачное видеонаблюдение Lornelio" 
        /// </summary>
        public override string CloudTitle { get { return "Lornelio Cloud video surveillance"; } }

        /// <summary>
        /// Строка "Lornelio Cloud" 
        /// </summary>
        public override string ApplicationName { get { return "Lornelio Cloud"; } }

        /// <summary>
        /// Строка "Не удалось соединиться с почтовым сервером. Убедитесь, что почтовые сервисы установлены и включены на Вашем устройстве." 
        /// </summary>
        public override string MailServiceConnectionError { get { return "Failure to connect to mail server. Make sure that mail services are installed and enabled on your device."; } }
    }
}
