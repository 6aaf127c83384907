/*
 * Drives the servers screens through the Phone, Driver and Looper helpers against the
 * ServerStandin HTTP server, then checks what ended up stored through ServersRepository and
 * SerializationUtil. The constructor does three things before each test: it points the cloud
 * connection preference at the server's /api/v1/connection path, marks the demo servers as already
 * created and empties the repository, so each test starts with no stored server. Dispose clears
 * the logged dialogs and popups and closes every activity. Stored and Connect build the usual
 * starting point: a saved server, then the connection activity opened for it. The configuration
 * tests bypass the screens and feed ServerConfigLoader a server answer edited by a string
 * function.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Preferences;
using Brirarel.Controllers;
using Brirarel.Storage;
using Brirarel.Storage.SqLite;
using Brirarel.Util;
using Localization;
using Manager;
using Standin;
using Xunit;

namespace Brirarel.Tests
{
    /// <summary>The servers list, the account form, connecting through the cloud call, the demo servers.</summary>
    public class ServersTests : IDisposable
    {
        /// <summary>
        /// Repository the tests save servers into and read them back from; it is created only after
        /// the preferences below are set.
        /// </summary>
        readonly ServersRepository _repository;

        public ServersTests()
        {
            Phone.Start();
            CustomLocalization.SetStrings(new MyLocalizationStringsEn());
            // Every cloud call in these tests goes to the ServerStandin connection path unless a
            // test overwrites this key, as the failure test does with port 1.
            SetAddress("pref_cloud_connection_url", ServerStandin.Url + "/api/v1/connection");
            // With the flag set, opening the list does not add demo servers, so the server counts
            // in the tests stay exact; the first-run test clears it again.
            PreferencesHelper.SetDemoServersAlreadyCreatedFlag(Application.Context, true);
            _repository = new ServersRepository();
            // Emptying storage here makes the Single and Count checks below independent of
            // whatever earlier tests saved.
            _repository.DeleteAll();
        }

        public void Dispose()
        {
            UiLog.Dialogs.Clear();
            UiLog.Popups.Clear();
            Phone.CloseAll();
        }

        /// <summary>
        /// Writes into the default shared preferences with a synchronous Commit, so the value is in
        /// place before the app code that runs next reads it.
        /// </summary>
        static void SetAddress(string key, string url) =>
            PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit().PutString(key, url).Commit();

        static void WaitFor(Func<bool> done)
        {
            // Runs the looper 100 ms between checks for at most 100 rounds, about 10 s in all; on
            // timeout it returns silently and leaves the failure to the asserts that follow.
            for (var i = 0; i < 100 && !done(); i++) Looper.RunFor(100);
        }

        Server Stored(string login, string password)
        {
            // Password holds the MD5 hex of the plain text kept in PasswordNotHesh; the saved
            // Address is replaced on connecting, as the connection test checks.
            var server = new Server { FindServ = Guid.NewGuid(), ServerName = "CloudServer", Address = "cloud.vms.example", UserName = login,
                PasswordNotHesh = password, Password = ServerStandin.Md5(password), UseSsl = true, UseActiveDirectory = false };
            _repository.Save(server);
            return server;
        }

        static void Connect(Server server)
        {
            // The server travels as its FindServ id in text form under the SelectServer extra.
            Phone.Open<ServerConnectionActivity>(new Intent().PutExtra(IntentExtrasKeys.SelectServer, server.FindServ.ToString()));
            // A connection ends either on MainActivity or on an alert dialog; waiting for
            // whichever comes first lets the success and failure tests share this helper.
            WaitFor(() => ActivityStack.Top is MainActivity || UiLog.TopDialog is Android.Support.V7.App.AlertDialog);
        }

        [Fact]
        public void AddedServerIsListedWithAutoconnectAfterARestart()
        {
            Phone.Open<ServersActivity>();
            Driver.Tap("add_server_button");
            Looper.RunFor(100);
            Driver.Type("edit_server_login", "admin");
            Driver.Type("edit_server_password", "admin123");
            Driver.Tap("edit_server_ok");
            // Closing every activity before reading storage and reopening the list checks what
            // survives a restart.
            Phone.CloseAll();

            // Single also proves the form stored exactly one server from just a login and a
            // password.
            var stored = SerializationUtil.ReadServers().Single();
            Assert.Equal(("admin", ServerStandin.Md5("admin123")), (stored.UserName, stored.Password));
            // The newly added server is made the autoconnecting one.
            Assert.Equal(stored.FindServ, ApplicationManager.ConfigStorage.GetAutoconnectingServerId());
            Phone.Open<ServersActivity>();
            Assert.Contains("#serverTitle \"CloudServer\"", Driver.Screen());
            Assert.Contains("#app_bar_title \"A\"", Driver.Screen());
        }

        [Fact]
        public void ConnectingLoadsTheConfigurationThroughTheCloudCall()
        {
            var server = Stored("admin", "admin123");
            // With the log cleared first, Take(2) below sees the first two calls of this
            // connection: the cloud lookup, then the configuration.
            ServerStandin.Instance.ClearRequests();

            Connect(server);

            Assert.IsType<MainActivity>(ActivityStack.Top);
            var connected = _repository.Get(server.FindServ);
            // After connecting, the address is the URL the cloud call answered, no longer the one
            // Stored saved.
            Assert.Equal(ServerStandin.Url, connected.Address);
            Assert.Equal(new[] { "Entrance", "Parking", "Lobby" }, connected.ActiveChannels.Select(c => c.Name));
            Assert.Equal(new[] { "/api/v1/connection", "/configex" }, ServerStandin.Instance.Requests.Take(2).Select(r => r.Path));
            // The configuration lists the main server among its servers: it is stored once.
            WaitFor(() => ServerStandin.Instance.Requests.Any(r => r.Path == "/command"));
            // The wait for a /command request gives the work after connecting time to run, so the
            // count is taken after it and not before.
            Assert.Single(SerializationUtil.ReadServers());
        }

        [Fact]
        public void ADemoServerConnectsAtItsOwnAddressAndStaysADemo()
        {
            // A demo server saved at the ServerStandin URL with an empty password.
            var demo = new Server { FindServ = Guid.NewGuid(), ServerName = "Demo #1", Address = ServerStandin.Url, UserName = "root", Password = string.Empty, IsDemo = true };
            _repository.Save(demo);
            ServerStandin.Instance.ClearRequests();

            Connect(demo);
            // The wait ends once one server is stored and two configuration requests have been
            // logged.
            WaitFor(() => SerializationUtil.ReadServers().Count == 1 && ServerStandin.Instance.Requests.Count(r => r.Path == "/configex") == 2);

            var connected = SerializationUtil.ReadServers().Single();
            Assert.Equal(("Demo #1", true, ServerStandin.Url), (connected.ServerName, connected.IsDemo, connected.Address));
            // The demo connection makes neither the cloud lookup nor a /command request.
            Assert.DoesNotContain(ServerStandin.Instance.Requests, r => r.Path == "/api/v1/connection" || r.Path == "/command");
        }

        [Fact]
        public void WrongPasswordOrNoCloudGivesTheErrorDialogAndTheList()
        {
            // The cloud server rejects the hash of "wrong", so the authentication error text
            // appears.
            Connect(Stored("admin", "wrong"));
            Assert.Contains(CustomLocalization.Strings.AuthenticationError, Driver.Screen());

            SetAddress("pref_cloud_connection_url", "http://127.0.0.1:1/api/v1/connection");
            // Clearing the logged dialogs keeps the first error's dialog out of the next check.
            UiLog.Dialogs.Clear();
            Connect(Stored("admin", "admin123"));
            Assert.Contains(CustomLocalization.Strings.ConnectionServerError2, Driver.Screen());

            // Confirming the error dialog returns to the servers list.
            Driver.DialogButton("positive");
            Looper.RunFor(100);
            Assert.IsType<ServersActivity>(ActivityStack.Top);
        }

        [Fact]
        public void EditingOnlyTheLoginKeepsThePassword()
        {
            var server = Stored("admin", "admin123");
            Phone.Open<EditServerActivity>(new Intent().PutExtra(EditServerActivity.EdittingServerIdExtraKey, server.FindServ.ToString()));

            Driver.Type("edit_server_login", "root");
            Driver.Tap("edit_server_ok");

            var edited = SerializationUtil.ReadServers().Single();
            // Only the login changes: the plain password and its MD5 hash stay as saved, although
            // the password field was never typed into.
            Assert.Equal(("root", "admin123", ServerStandin.Md5("admin123")), (edited.UserName, edited.PasswordNotHesh, edited.Password));
        }

        /// <summary>The app's HTTP client, with the configuration the server answers edited as another server version writes it.</summary>
        class EditedConfiguration : Core.Network.IHttpClient
        {
            /// <summary>
            /// Every member delegates to this wrapped client; the two GetStringAsync overloads pass
            /// its answer through _edit, while GetDataAsync passes byte downloads on unchanged.
            /// </summary>
            readonly Brirarel.AndroidHttpClient _client = new Brirarel.AndroidHttpClient();
            readonly Func<string, string> _edit;
            public EditedConfiguration(Func<string, string> edit) { _edit = edit; }
            public string Platform => _client.Platform;
            public TimeSpan Timeout { get => _client.Timeout; set => _client.Timeout = value; }
            public bool WasConnectedWithSsl { get => _client.WasConnectedWithSsl; set => _client.WasConnectedWithSsl = value; }
            public string SslAddress { get => _client.SslAddress; set => _client.SslAddress = value; }
            public async System.Threading.Tasks.Task<string> GetStringAsync(string url, System.Threading.CancellationToken token, string login, string password, bool isActiveDirectory, Core.Network.MimeType mimeType) =>
                _edit(await _client.GetStringAsync(url, token, login, password, isActiveDirectory, mimeType));
            public async System.Threading.Tasks.Task<string> GetStringAsync(string url, string login, string password, bool isActiveDirectory, Core.Network.MimeType mimeType) =>
                _edit(await _client.GetStringAsync(url, login, password, isActiveDirectory, mimeType));
            public System.Threading.Tasks.Task<byte[]> GetDataAsync(string url, string login, string password, bool isActiveDirectory) =>
                _client.GetDataAsync(url, login, password, isActiveDirectory);
        }

        /// <summary>
        /// Loads the configuration from the ServerStandin URL with the admin credentials through
        /// the editing client, giving what ServerConfigLoader.GetAsync returns.
        /// </summary>
        static System.Threading.Tasks.Task<Core.Helpers.Helpers.IServer> Load(Func<string, string> edit) =>
            new Brirarel.Network.ServerConfigLoader(new EditedConfiguration(edit)).GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("admin123"));

        [Fact]
        public async System.Threading.Tasks.Task AConfigurationWithoutMobileServerInfoIsTheMobileServerOff()
        {
            // Singleline lets .* span line breaks, and being greedy it removes everything from the
            // first opening MobileServerInfo tag to the last closing one.
            var error = await Assert.ThrowsAsync<Brirarel.ConfigLoadingException>(() =>
                Load(c => System.Text.RegularExpressions.Regex.Replace(c, "<MobileServerInfo.*</MobileServerInfo>", "", System.Text.RegularExpressions.RegexOptions.Singleline)));

            // The loader reports the missing section as the MobilServerOff state carried on the
            // exception.
            Assert.Equal(Core.Helpers.Servers.ServerConnectionState.MobilServerOff, error.ServerConnectionState);
        }

        [Fact]
        public async System.Threading.Tasks.Task SecurityObjectsWithoutChildObjectsKeepTheirChannels()
        {
            // Removing the empty ChildSecurityObjects element leaves security objects with no
            // child-objects element at all.
            var server = (Server)await Load(c => c.Replace("<ChildSecurityObjects />", ""));

            // Maps each channel id of a security object to its name in ActiveChannels; Single
            // fails if an id is missing or listed twice.
            string[] Names(Core.Helpers.ChannelsTree.XmlSecObjectInfo o) => o.ChildChannels.Select(id => server.ActiveChannels.Single(c => c.Id == id).Name).ToArray();
            // The root object keeps Entrance, and its only child object keeps Parking and Lobby.
            Assert.Equal(new[] { "Entrance" }, Names(server.SecObjectInfo));
            Assert.Equal(new[] { "Parking", "Lobby" }, Names(server.SecObjectInfo.ChildSecObjects.Single()));
        }

        [Fact]
        public void PopupTogglesAutoconnectAndDeletesTheServer()
        {
            var server = Stored("admin", "admin123");
            // The server starts as the autoconnecting one, so the first menu choice switches
            // autoconnect off, which reads back as Guid.Empty.
            ApplicationManager.ConfigStorage.SaveAutoconnectingServerId(server.FindServ);
            Phone.Open<ServersActivity>();

            Driver.Tap("popupMenuBtn");
            Driver.Menu(CustomLocalization.Strings.MenuAutoconnectTitle);
            Assert.Equal(Guid.Empty, ApplicationManager.ConfigStorage.GetAutoconnectingServerId());

            Driver.Tap("popupMenuBtn");
            Driver.Menu(CustomLocalization.Strings.MenuDeleteTitle);
            // Deleting asks for confirmation; only after the positive button is storage empty and
            // the row gone from the screen.
            Driver.DialogButton("positive");
            Assert.Empty(SerializationUtil.ReadServers());
            Assert.DoesNotContain("serverTitle", Driver.Screen());
        }

        [Fact]
        public void FirstRunUpgradesAnOldDatabaseAndListsTheDemoServersAtTheirSetAddresses()
        {
            // Both demo addresses point at ServerStandin, so the created demo servers can be
            // recognised by their address.
            SetAddress("pref_demo_server_address", ServerStandin.Url);
            SetAddress("pref_demo_server_2_address", ServerStandin.Url);
            // Clearing the flag that the constructor set makes opening the list run the first-run
            // demo creation.
            PreferencesHelper.SetDemoServersAlreadyCreatedFlag(Application.Context, false);
            // An earlier install's database at version 3, with a row of its own.
            SQLiteDatabaseManager.Instance.InsertServer(Application.Context, new Server { FindServ = Guid.NewGuid(), ServerName = "Old", Address = "http://old" });
            var db = SQLiteDatabaseManager.Instance.GetDatabase(Application.Context);
            // Dropping these two columns and setting version 3 makes the database look like an
            // older schema; the asserts then check that the upgrade kept the Old row.
            db.ExecSQL($"ALTER TABLE {ServerTable.DatabaseName} DROP COLUMN {ServerTable.ColumnCanGetProfiles}");
            db.ExecSQL($"ALTER TABLE {GridTable.DatabaseName} DROP COLUMN {GridTable.ColumnIsServerView}");
            db.Version = 3;
            db.Close();

            Phone.Open<ServersActivity>();

            var demos = SerializationUtil.ReadServers();
            Assert.Contains(demos, s => s.ServerName == "Old");
            // Exactly two demo servers are created, both at the set address.
            Assert.Equal(2, demos.Count(s => s.IsDemo && s.Address == ServerStandin.Url));
            Assert.True(PreferencesHelper.GetDemoServersAlreadyCreatedFlag(Application.Context));
            Assert.Contains("#serverDescription \"Demo access\"", Driver.Screen());
        }
    }
}
