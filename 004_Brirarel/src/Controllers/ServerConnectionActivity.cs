/*
 * A screen without a layout of its own that connects to one server behind a progress dialog and
 * then moves on. OnCreate chooses the server, shows the dialog and starts the executor. The
 * executor's FinishedLoadingConfig is moved to the UI thread, where OnFinishedLoadingConfig either
 * reports the error or saves the server and opens the next screen. Each path, including a missing
 * server, cancel and error, starts another activity and finishes this one.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Core.Helpers.Servers;
using Brirarel.Network;
using Brirarel.Storage;
using Brirarel.Util;
using Brirarel.Util.UIHelpers;
using static Localization.CustomLocalization;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Brirarel.Controllers
{
    /// <summary>
    /// Connects to a server (IntentExtrasKeys.SelectServer, else the autoconnecting or main one) with progress, then
    /// opens the main screen, or FullscreenActivity when the intent carries its extras (a push).
    /// </summary>
    [Activity]
    public class ServerConnectionActivity : AppCompatActivity
    {
        private ServersRepository _repository;
        private ServerConnectionExecutor _executor;
        private CustomProgressDialog _progressDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _repository = new ServersRepository();
            // A missing or unparsable SelectServer extra falls back to the configured
            // autoconnecting server id.
            var serverId = Guid.TryParse(Intent?.GetStringExtra(IntentExtrasKeys.SelectServer), out var id)
                ? id
                : new ContextDependentConfigurationProvider(this).GetAutoconnectingServerId();
            // When that id is not stored, the first stored server is used. With no servers at all,
            // the list screen opens instead.
            var server = _repository.Get(serverId) ?? _repository.GetAll().FirstOrDefault();
            if (server == null)
            {
                OpenServersScreen();
                return;
            }

            _progressDialog = DesignCreator.CreateProgressDialog(this, server.ServerName, Strings.ConnectingServer);
            // The handler uses _executor, which is assigned below. A cancel tap can only run after
            // OnCreate returns, so the executor exists by then.
            _progressDialog.CancelEvent += (s, e) =>
            {
                _executor.CancelCurrentConnection();
                OpenServersScreen();
            };
            _progressDialog.Show();

            _executor = new ServerConnectionExecutor(new ServerConfigLoader(new AndroidHttpClient()));
            _executor.FinishedLoadingConfig += (s, e) => RunOnUiThread(() => OnFinishedLoadingConfig(e));
            // Cancelling goes through the executor's CancelCurrentConnection; this token source is
            // not kept here.
            _executor.ConnectToServerAsync(server, new CancellationTokenSource());
        }

        private void OnFinishedLoadingConfig(ServerConnectionEventArgs args)
        {
            _progressDialog.Dismiss();
            if (args.State != ServerConnectionState.Success)
            {
                new AlertDialog.Builder(this)
                    .SetMessage(ErrorLocalizer.GetConnectErrorDiscription(args.State))
                    .SetCancelable(false)
                    .SetPositiveButton(Strings.Ok, (o, e) => OpenServersScreen())
                    .Create()
                    .Show();
                return;
            }

            // The server returned with the loaded config is saved before leaving, so the
            // repository holds what the connection produced.
            _repository.Save(args.Server);
            // A camera id extra marks a launch from a push. All extras are then copied, so
            // FullscreenActivity receives what the push carried.
            var pushed = Intent?.HasExtra(FullscreenActivity.CameraIdBundleKey) == true;
            var intent = new Intent(this, pushed ? typeof(FullscreenActivity) : typeof(MainActivity));
            if (pushed)
                intent.PutExtras(Intent.Extras);
            // This overwrites any copied SelectServer with the id of the server actually
            // connected.
            intent.PutExtra(IntentExtrasKeys.SelectServer, args.Server.FindServ.ToString());
            StartActivity(intent);
            Finish();
        }

        private void OpenServersScreen()
        {
            StartActivity(new Intent(this, typeof(ServersActivity)));
            Finish();
        }
    }
}
