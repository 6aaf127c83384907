/*
 * Bottom sheet that lists the user scenarios of one camera and starts the one the user taps.
 * NewInstance puts the server and camera ids in the arguments as strings. OnViewCreated reads them
 * from saved state or the arguments, loads the servers config and finds the camera's scenarios; it
 * dismisses the sheet when there are none and otherwise fills a RecyclerView. A tap maps the row
 * to its position, builds connection parameters for the server that owns the camera, and hands the
 * scenario to UserScenarioActivator. OnCreateDialog attaches a show listener that opens the sheet
 * expanded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using Common.Helpers;
using Core.Common.ScenariosClasses;
using Core.Common.UserScenarios;
using Core.Helpers.Helpers;
using Core.Helpers.Servers;
using Brirarel.Storage;
using Brirarel.UIControls.Adapters;
using Brirarel.Util;
using Manager;
using Activity = Android.Support.V7.App.AppCompatActivity;

namespace Brirarel.UIControls.Dialogs
{
    public class UserScenariosDialogFragment : BottomSheetDialogFragment
    {
        private static readonly string ConnectedServerBundleKey = "com.brirarel.mobile.ConnectedServer";
        private static readonly string ConnectedCameraBundleKey = "com.brirarel.mobile.ConnectedCamera";

        /// <summary>
        /// Stays Guid.Empty when the id string is missing or is not a valid Guid.
        /// </summary>
        private Guid _connectedCameraId;

        private MultipleServersConfig _config;
        private UserScenariosAdapter _userScenariosAdapter;
        private Android.Support.V7.Widget.RecyclerView _userScenariosView;

        public static UserScenariosDialogFragment NewInstance(Guid connectedServerId, Guid connectedCameraId)
        {
            var fragment = new UserScenariosDialogFragment();
            var arguments = new Bundle();

            arguments.PutString(ConnectedServerBundleKey, connectedServerId.ToString());
            arguments.PutString(ConnectedCameraBundleKey, connectedCameraId.ToString());
            fragment.Arguments = arguments;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Keeps this fragment instance, with its config, adapter and handlers, across
            // configuration changes instead of creating a new one.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.player_dialog_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            string connectedServerIdString;
            string connectedCameraIdString;

            if (savedInstanceState != null)
            {
                connectedServerIdString = savedInstanceState.GetString(ConnectedServerBundleKey, string.Empty);
                connectedCameraIdString = savedInstanceState.GetString(ConnectedCameraBundleKey, string.Empty);
            }
            else if (Arguments != null)
            {
                connectedServerIdString = Arguments.GetString(ConnectedServerBundleKey, string.Empty);
                connectedCameraIdString = Arguments.GetString(ConnectedCameraBundleKey, string.Empty);
            }
            else
            {
                return;
            }

            Guid connectedServerId = Guid.Empty;

            if (!string.IsNullOrEmpty(connectedServerIdString))
            {
                // TryParse yields Guid.Empty for a bad string, so a malformed id is treated like a
                // missing one.
                Guid.TryParse(connectedServerIdString, out connectedServerId);
            }

            if (!string.IsNullOrEmpty(connectedCameraIdString))
            {
                Guid.TryParse(connectedCameraIdString, out _connectedCameraId);
            }

            var serversRepository = new ServersRepository();
            _config = serversRepository.GetMultipleServersConfig();

            // Searches the config's channels for the camera with this id. A missing camera, or one
            // with no scenario list, gives null through the ?. chain.
            var cameraUserScenarios = _config.GetChannels().OfType<Camera>()
                .FirstOrDefault(cam => cam.CameraId == _connectedCameraId)
                ?.CameraUserScenarios?.ToList();

            if (cameraUserScenarios == null || cameraUserScenarios.Count == 0)
            {
                ApplicationManager.Log.LogInfo("No custom scenarios found, dismissing dialog");
                // The sheet is closed instead of showing an empty list.
                Dismiss();
                return;
            }

            _userScenariosView = view.FindViewById<Android.Support.V7.Widget.RecyclerView>(
                Resource.Id.scenariosView);
            _userScenariosAdapter = new UserScenariosAdapter(cameraUserScenarios);
            // The handler receives the tapped row's view, which OnUserScenariosActionAsync maps
            // back to an adapter position.
            _userScenariosAdapter.UserScenarioSelected += async (element) => await OnUserScenariosActionAsync(element);

            var layoutManager = new Android.Support.V7.Widget.LinearLayoutManager(Context);
            _userScenariosView.SetLayoutManager(layoutManager);
            _userScenariosView.SetAdapter(_userScenariosAdapter);

            view.FindViewById<TextView>(Resource.Id.scenarios_title).Text = Localization.CustomLocalization.Strings.StartScenario;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // The listener runs once the dialog is shown, when the bottom sheet view exists and
            // can be expanded.
            dialog.SetOnShowListener(new UserScenariosDialogListener());

            return dialog;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Both values are stored as strings, the same form NewInstance uses, so OnViewCreated
            // parses them the same way after a rebuild.
            outState.PutString(ConnectedServerBundleKey, _config.MainServer.ToString());
            outState.PutString(ConnectedCameraBundleKey, _connectedCameraId.ToString());
        }

        private async Task OnUserScenariosActionAsync(View view)
        {
            // NoPosition is returned when the view is not bound to an adapter row at the moment,
            // and the tap is then ignored.
            var id = _userScenariosView.GetChildAdapterPosition(view);

            if (id == Android.Support.V7.Widget.RecyclerView.NoPosition)
                return;

            // The server is found by the camera id, and a new Guid is generated for the connection
            // parameters on each tap.
            var server = _config.GetServerForChannel(_connectedCameraId);
            var connParams = new ServerConnectionParams(server.IpAddress,
                server.User, server.PasswordHash, Guid.NewGuid(), server.IsActiveDirectoryUser);
            // id is the adapter position, so it indexes the same scenario list the adapter was
            // built from.
            var userScenario = _userScenariosAdapter.UserScenarios[id];
            var scenarioActivator = new UserScenarioActivator(Context, connParams);

            scenarioActivator.ActivateUserScenarioWithAlert(userScenario, _connectedCameraId);

            // Closes once the confirmation is shown; the scenario runs when it is accepted.
            Dismiss();
        }
    }
}
