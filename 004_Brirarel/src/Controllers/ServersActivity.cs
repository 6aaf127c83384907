/*
 * Lists the stored servers and lets the user connect, disconnect, edit, delete and mark one server
 * to connect on app launch. OnCreate seeds the demo servers on the first run, builds the adapter
 * and, when opened at launch with an autoconnecting server stored, goes straight to it. The
 * adapter raises ServerClicked and AutoconnectStateChanged with a row view, and ServerOf maps that
 * view back to a server through its adapter position. OnResume reloads the servers and the
 * autoconnect id, so changes made in EditServerActivity show on return. Connecting starts
 * ServerConnectionActivity and closes this screen.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Storage;
using Brirarel.Storage.SqLite;
using Brirarel.UIControls.Adapters;
using Brirarel.UIControls.Dialogs;
using Brirarel.Util;
using Manager;
using static Localization.CustomLocalization;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Brirarel.Controllers
{
    /// <summary>
    /// The stored servers: connect, disconnect, add, edit, delete and autoconnect.
    /// </summary>
    [Activity]
    public class ServersActivity : AppCompatActivity, IOnConnectToServerListener
    {
        /// <summary>ServerScreenTransitionType name: how the screen was reached.</summary>
        public const string TransitionTypeExtraKey = "ServerScreenTransitionType";

        private ServersRepository _repository;
        private IApplicationConfigProvider _configProvider;
        private RecyclerView _serversList;
        private ServersAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_servers);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.servers_toolbar));
            SupportActionBar.Title = Strings.ServersList;

            _configProvider = new ContextDependentConfigurationProvider(this);
            _repository = new ServersRepository();
            // First run: the demo servers go to the SQLite store and from there into the stored list.
            if (!_configProvider.DemoServersAlreadyCreated)
            {
                SQLiteDatabaseManager.Instance.InsertDefaultServers(this);
                // The store keeps the demo servers of earlier runs too (before a reset): each is listed once.
                new SqLiteServersRepository(this).GetAll().GroupBy(s => s.ServerName + s.Address).Select(g => g.Last()).ToList().ForEach(_repository.Save);
                // The flag is set only after the copy, so if the copy throws, seeding runs again
                // on the next start.
                _configProvider.DemoServersAlreadyCreated = true;
            }
            AgreementDialog.ShowIfFirstRun(this);

            // ConnectedServerId falls back to Guid.Empty when the extra is missing; Disconnect
            // sets the same value.
            _adapter = new ServersAdapter(_repository.GetAll())
            {
                AutoconnectingServerId = _configProvider.GetAutoconnectingServerId(),
                ConnectedServerId = Guid.TryParse(Intent?.GetStringExtra(IntentExtrasKeys.SelectServer), out var id) ? id : Guid.Empty
            };
            _adapter.ServerClicked += OnServerClicked;
            _adapter.AutoconnectStateChanged += OnAutoconnectStateChanged;
            _serversList = FindViewById<RecyclerView>(Resource.Id.servers_list);
            _serversList.SetLayoutManager(new LinearLayoutManager(this));
            _serversList.SetAdapter(_adapter);
            FindViewById<FloatingActionButton>(Resource.Id.add_server_button).Click += (s, e) =>
                StartActivity(new Intent(this, typeof(EditServerActivity)));

            // This is null when no autoconnecting id is stored or that server has been deleted,
            // and then no automatic connect happens.
            var autoconnectingServer = _repository.Get(_adapter.AutoconnectingServerId);
            // The extra is compared with the enum member's name as a string, so callers must put
            // that name, not a number.
            if (Intent?.GetStringExtra(TransitionTypeExtraKey) == nameof(ServerScreenTransitionType.WasOpenedAfterApplicationLaunch)
                && autoconnectingServer != null)
            {
                // Connecting finishes this activity, so the list is never shown on this path.
                OnConnectToServer(autoconnectingServer, true);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The list is read from the repository again rather than patched, so servers added or
            // edited elsewhere appear.
            _adapter.Servers = _repository.GetAll();
            _adapter.AutoconnectingServerId = _configProvider.GetAutoconnectingServerId();
            _adapter.NotifyDataSetChanged();
        }

        public void OnConnectToServer(Server server, bool autoConnect)
        {
            var intent = new Intent(this, typeof(ServerConnectionActivity));
            // Only the id is passed; ServerConnectionActivity looks the server up in its own
            // repository.
            intent.PutExtra(IntentExtrasKeys.SelectServer, server.FindServ.ToString());
            StartActivity(intent);
            Finish();
        }

        /// <summary>
        /// GetChildAdapterPosition gives -1 for a view that is not a bound row, and
        /// ElementAtOrDefault turns any out-of-range index into null. Callers therefore get null
        /// and ignore the event.
        /// </summary>
        private Server ServerOf(View row) => _adapter.Servers.ElementAtOrDefault(_serversList.GetChildAdapterPosition(row));

        private void OnServerClicked(object sender, ServerClickedEventArgs args)
        {
            var server = ServerOf(args.View);
            if (server == null)
                return;

            switch (args.Action)
            {
                case ServerAction.ConnectToServer:
                    OnConnectToServer(server, false);
                    break;
                case ServerAction.Disconnect:
                    // Disconnect only clears the highlight in the adapter; nothing stored changes.
                    _adapter.ConnectedServerId = Guid.Empty;
                    _adapter.NotifyDataSetChanged();
                    break;
                case ServerAction.EditServer:
                    var intent = new Intent(this, typeof(EditServerActivity));
                    // Editing passes the server id; the add button above passes none.
                    intent.PutExtra(EditServerActivity.EdittingServerIdExtraKey, server.FindServ.ToString());
                    StartActivity(intent);
                    break;
                case ServerAction.DeleteServer:
                    new AlertDialog.Builder(this)
                        .SetTitle(Strings.RemoveServer + server.ServerName)
                        .SetNegativeButton(Strings.No, (o, e) => { })
                        .SetPositiveButton(Strings.Yes, (o, e) =>
                        {
                            // After deleting, the whole list is reloaded from the repository
                            // rather than a single row being removed.
                            _repository.Delete(server);
                            _adapter.Servers = _repository.GetAll();
                            _adapter.NotifyDataSetChanged();
                        })
                        .Create()
                        .Show();
                    break;
            }
        }

        private void OnAutoconnectStateChanged(object sender, AutoconnectStateChangedEventArgs args)
        {
            var server = ServerOf(sender as View);
            if (server == null)
                return;

            // Only one id is kept, so switching a server on replaces any earlier choice. The id is
            // saved at once so the next launch and OnResume read it back.
            _adapter.AutoconnectingServerId = args.AutoconnectOnAppLaunch ? server.FindServ : Guid.Empty;
            _configProvider.SaveAutoconnectingServerId(_adapter.AutoconnectingServerId);
            _adapter.NotifyDataSetChanged();
        }
    }
}
