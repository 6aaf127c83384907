/*
 * Tests push handling end to end. Connecting to a stored server sends a /mobilepush request. A
 * push built as a Bundle goes through the app's receiver service into a notification, the
 * in-memory push log, the serialized log file and a SQLite table. The log screen then shows,
 * opens, deletes and clears those entries. Connect and Push are the shared steps; most tests
 * connect first, so pushes carry a known server id. Each test closes all activities itself at its
 * end, since the class has no Dispose.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Brirarel.Controllers;
using Brirarel.Models;
using Brirarel.Network;
using Brirarel.Notifications;
using Brirarel.Storage;
using Brirarel.Storage.SqLite;
using Brirarel.UIControls.Adapters;
using Manager;
using Standin;
using Xunit;

namespace Brirarel.Tests
{
    /// <summary>Push: the subscription on connecting, a delivered push (notification, log, storage), the push log screen.</summary>
    public class PushTests
    {
        /// <summary>
        /// Channel id put in every push, so pushes name this camera as their channel.
        /// </summary>
        static readonly Guid Entrance = Guid.Parse("0e6a1d1c-6f1b-4c55-8a2e-1d3c5b7a9f01");

        public PushTests()
        {
            Phone.Start();
            // Requested before any connection, since subscription requests carry
            // ApplicationManager.DeviceToken.
            AndroidPushNotificationService.Instance.RequestForDeviceToken();
            // Empties the in-memory log so messages from earlier tests do not count.
            PushLogModel.Instance.Clear();
        }

        /// <summary>
        /// Id of the server described by the site configuration; pushes carrying it match the
        /// stored server.
        /// </summary>
        static string SiteServerId => ServerStandin.Instance.CurrentSite().Server.Id.ToString();

        /// <summary>Stores the stand-in's server as the main one and connects to it in the main screen.</summary>
        static async Task<MainActivity> Connect()
        {
            var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("admin123"));
            server.ServerName = "push-" + Guid.NewGuid().ToString("N");
            // Both the hashed password and the plain one are set on the stored server before
            // saving.
            server.Password = ServerStandin.Md5("admin123");
            server.PasswordNotHesh = "admin123";
            var repository = new ServersRepository(false);
            // Clearing first makes this the only stored server.
            repository.DeleteAll();
            repository.Save(server);
            // Opens the main screen on this server, which connects to it.
            return Phone.OpenMain(server);
        }

        /// <summary>A push as GCM delivers it to the app's listener service.</summary>
        static void Push(string serverId, DateTime time, string text)
        {
            // Keys as the listener service reads them. The time goes as DateTime.ToBinary text, so
            // FromBinary later gives back the exact value, kind included.
            var data = new Bundle();
            data.PutString("ServerId", serverId);
            data.PutString("ChannelId", Entrance.ToString());
            data.PutString("DateTime", time.ToBinary().ToString());
            data.PutString("MessageText", text);
            data.PutString("ChannelName", "Entrance");
            // A fresh service for each push, created before it receives the message.
            var service = new PushNotificationsReceiverService();
            service.OnCreate();
            service.OnMessageReceived("gcm", data);
            // Runs the queued UI work so the notification and the log update exist once Push
            // returns.
            Looper.RunPending();
        }

        static int StoredRows(string body)
        {
            // Parameterised query on the push table's body column; the cursor is disposed when the
            // method returns.
            using var cursor = SQLiteDatabaseManager.Instance.GetDatabase(Android.App.Application.Context)
                .RawQuery("select _id from " + PushNotificationTable.DatabaseName + " where body = ?", new[] { body });
            return cursor.Count;
        }

        /// <summary>
        /// True when any showing notification's description contains the text.
        /// </summary>
        static bool Shown(string text) => Standin.Notifications.Showing.Any(n => Standin.Notifications.Describe(n.Notification).Contains(text));

        [Fact]
        public async Task ConnectingSubscribesTheDevice()
        {
            // Clearing the record lets Last find the request sent by this connection.
            ServerStandin.Instance.ClearRequests();
            await Connect();

            var request = ServerStandin.Instance.Requests.Last(r => r.Path == "/mobilepush");
            Assert.Equal("SubscribeDevice", request.Params["mode"]);
            Assert.Equal(ApplicationManager.DeviceToken, request.Params["token"]);
            // The server records the subscription under the user, the token and the Android OS.
            Assert.Contains(ServerStandin.Instance.Subscriptions, s => s.User == "admin" && s.Token == ApplicationManager.DeviceToken && s.Os == "Android");
            Phone.CloseAll();
        }

        [Fact]
        public async Task PushShowsANotificationThatOpensTheArchiveAtItsTime()
        {
            await Connect();
            // A unique body, so no row or notification from another test can match it.
            var text = "motion-" + Guid.NewGuid().ToString("N");
            var time = new DateTime(2024, 3, 5, 8, 30, 0);
            Push(SiteServerId, time, text);

            // The notification with id 0 carries the text, the log holds just this message, and
            // exactly one row stores it.
            var notification = Standin.Notifications.Showing.Single(n => n.Id == 0).Notification;
            Assert.Contains(text, Standin.Notifications.Describe(notification));
            Assert.Equal(text, PushLogModel.Instance.Messages.Single().Body);
            Assert.Equal(1, StoredRows(text));

            // Points the cloud connection setting at the server's connection path before the
            // notification is tapped.
            Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit()
                .PutString("pref_cloud_connection_url", ServerStandin.Url + "/api/v1/connection").Commit();
            Standin.Notifications.Tap(0);
            Looper.RunFor(3000);
            // Tapping opens the fullscreen screen for the push's channel, at the push's time
            // restored from the long extra.
            var fullscreen = Assert.IsType<FullscreenActivity>(ActivityStack.Top);
            Assert.Equal(Entrance.ToString(), fullscreen.Intent.GetStringExtra(FullscreenActivity.CameraIdBundleKey));
            Assert.Equal(time, DateTime.FromBinary(fullscreen.Intent.GetLongExtra(FullscreenActivity.ArchiveTimestampBundleKey, 0)));
            Phone.CloseAll();
        }

        [Fact]
        public async Task LogShowsSectionsAndDeletesAndClears()
        {
            await Connect();
            // Three pushes ten days, one day and no time ago, one for each section.
            Push(SiteServerId, DateTime.Now.AddDays(-10), "earlier");
            Push(SiteServerId, DateTime.Now.AddDays(-1), "yesterday");
            Push(SiteServerId, DateTime.Now, "today");
            Driver.Tap("nav_log");

            var list = (RecyclerView)Driver.Find("push_log_list");
            var adapter = (PushNotificationsListAdapter)list.GetAdapter();
            // Newest first, each under its header: Today, Yesterday, Earlier, six items in all.
            Assert.Equal(new[] { "Today", "today", "Yesterday", "yesterday", "Earlier", "earlier" },
                adapter.Items.Select(i => i is PushNotificationLogSectionHeaderModel h ? h.SectionTitle : ((PushNotificationModel)i).NotificationMessage));
            // Opening the log marks every message as viewed.
            Assert.All(PushLogModel.Instance.Messages, m => Assert.True(m.IsViewed));

            Driver.Tap("push_notification_item");
            Looper.RunFor(1500);
            Assert.Equal(ViewStates.Visible, Driver.Find("notification_details").Visibility);
            Driver.Tap("gotoArchiveButton");
            var archive = Assert.IsType<FullscreenActivity>(ActivityStack.Top).Intent;
            // The archive opens at the time of the first message in the log.
            Assert.Equal(PushLogModel.Instance.Messages[0].Timestamp, DateTime.FromBinary(archive.GetLongExtra(FullscreenActivity.ArchiveTimestampBundleKey, 0)));
            Driver.Back();
            Looper.RunFor(300);
            // Dragging from x 300 to x 10 at the same height swipes the item left and opens its
            // swipe layout.
            Driver.Drag("push_notification_item", 300, 20, 10, 20);
            Looper.RunFor(500);
            Assert.True(((Brirarel.Views.HorizontalSwipeLayout)Driver.Find("push_notification_item")).IsOpen);
            // Trash removes today's message from the model and from the serialized log. The
            // adapter keeps 4 items, the two messages and their headers, so the emptied Today
            // header goes too.
            Driver.Tap("trash_button");
            Assert.Equal(new[] { "yesterday", "earlier" }, PushLogModel.Instance.Messages.Select(m => m.Body));
            Assert.Equal(new[] { "yesterday", "earlier" }, SerializationUtil.ReadLogMessages().Select(m => m.Body));
            Assert.Equal(4, adapter.ItemCount);

            // Clear empties the list, the log file and the database rows, and shows the empty
            // text.
            Driver.Menu("push_log_menu_clear");
            Assert.Empty(adapter.Items);
            Assert.Empty(SerializationUtil.ReadLogMessages());
            Assert.Equal(0, StoredRows("earlier"));
            Assert.Equal(ViewStates.Visible, Driver.Find("push_log_empty_text").Visibility);
            Phone.CloseAll();
        }

        /// <summary>A server stand-in on its own site file: the default site with the given changes.</summary>
        static Standin.Server.SiteServer SiteWith(Action<System.Text.Json.Nodes.JsonNode> change)
        {
            // The site file may hold comments and trailing commas, which System.Text.Json refuses
            // unless these options allow them.
            var site = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "site.json")),
                null, new System.Text.Json.JsonDocumentOptions { CommentHandling = System.Text.Json.JsonCommentHandling.Skip, AllowTrailingCommas = true });
            change(site);
            // A unique temporary file for each call, so each started server reads its own changed
            // copy.
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N") + ".json");
            System.IO.File.WriteAllText(path, site.ToJsonString());
            // Started on a free port; the caller disposes it.
            return Standin.Server.SiteServer.Start("http://127.0.0.1:0", path);
        }

        [Fact]
        public async Task EachServerOfTheConfigurationIsSubscribedByItsOwnPushFlag()
        {
            Guid withPushId = Guid.NewGuid(), withoutPushId = Guid.NewGuid();
            using var withPush = SiteWith(s => s["server"]["id"] = withPushId.ToString());
            // This site's own configuration turns push off.
            using var withoutPush = SiteWith(s => { s["server"]["id"] = withoutPushId.ToString(); s["server"]["mobilePushEnabled"] = false; });
            // The main server has push off and lists both sites as attached servers, by id, name
            // and URL.
            using var main = SiteWith(s =>
            {
                s["server"]["mobilePushEnabled"] = false;
                s["attachedServers"] = new System.Text.Json.Nodes.JsonArray(
                    new System.Text.Json.Nodes.JsonObject { ["id"] = withPushId.ToString(), ["name"] = "With push", ["url"] = withPush.BaseUrl },
                    new System.Text.Json.Nodes.JsonObject { ["id"] = withoutPushId.ToString(), ["name"] = "Without push", ["url"] = withoutPush.BaseUrl });
            });
            var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(main.BaseUrl, "admin", ServerStandin.Md5("admin123"));
            server.PasswordNotHesh = "admin123";
            var repository = new ServersRepository(false);
            repository.DeleteAll();
            repository.Save(server);

            Phone.OpenMain(server);
            // Waits up to 5 s for the server without push to get its /mobilepush request.
            for (var i = 0; i < 50 && !withoutPush.Requests.Any(r => r.Path == "/mobilepush"); i++) Looper.RunFor(100);

            // Each attached server follows its own flag: the one with push gets SubscribeDevice
            // and records the subscription, the other gets UnsubscribeDevice.
            Assert.Equal("SubscribeDevice", withPush.Requests.Single(r => r.Path == "/mobilepush").Params["mode"]);
            Assert.Contains(withPush.Subscriptions, s => s.User == "admin" && s.Token == ApplicationManager.DeviceToken);
            Assert.Equal("UnsubscribeDevice", withoutPush.Requests.Single(r => r.Path == "/mobilepush").Params["mode"]);
            Phone.CloseAll();
            // Clears the stored servers so the attached ones do not stay stored for later tests.
            repository.DeleteAll();
        }

        [Fact]
        public async Task PushOfAnUnknownServerABadIdOrAServerWithoutPushIsDropped()
        {
            await Connect();
            var repository = new ServersRepository(false);
            var config = repository.GetMultipleServersConfig();
            // First an id that no stored server has, then one that is not a Guid.
            Push(Guid.NewGuid().ToString(), DateTime.Now, "unknown");
            Push("not-a-guid", DateTime.Now, "bad");
            // Turns push off for every stored server, main included, and saves the configuration
            // before the third push.
            foreach (var server in config.GetAllServersWithMain().OfType<Server>())
                server.EnablePushNotification = false;
            repository.SaveMultipleServersConfig(config);
            Push(SiteServerId, DateTime.Now, "disabled");

            // None of the three shows a notification or stores a row.
            foreach (var text in new[] { "unknown", "bad", "disabled" })
            {
                Assert.False(Shown(text));
                Assert.Equal(0, StoredRows(text));
            }
            // The log stays as empty as the constructor left it.
            Assert.Empty(PushLogModel.Instance.Messages);
            Phone.CloseAll();
        }
    }
}
