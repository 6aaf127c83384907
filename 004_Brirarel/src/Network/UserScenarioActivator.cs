/*
 * Sends the server command that runs a user scenario for one camera, using the connection
 * parameters given at construction. ActivateUserScenarioWithAlert shows a confirmation dialog and
 * calls ActivateUserScenarioAsync only on OK. That method awaits the HTTP request, then reports a
 * metrics event and shows a toast.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Common.Helpers;
using Core.Common.UserScenarios;
using Core.Helpers;
using Core.Helpers.YandexMetrica;
using Brirarel.Util.UIHelpers;
using Localization;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Core.Common.ScenariosClasses
{
    /// <summary>
    /// Runs a user scenario of a channel on its server:
    /// GET {url}/command?type=runuserscenario&amp;scenarioid=…&amp;channelid=…&amp;usertype=…
    /// </summary>
    public class UserScenarioActivator : IUserScenarioActivator
    {
        private readonly Context _context;
        private readonly ServerConnectionParams _connectionParams;

        public UserScenarioActivator(Context context, ServerConnectionParams connectionParams)
        {
            _context = context;
            _connectionParams = connectionParams;
        }

        public async Task ActivateUserScenarioAsync(UserScenario userScenario, Guid cameraId)
        {
            // Awaited first, so a failed request throws before the metric is reported or the
            // success toast is shown.
            await CreateUserScenarioRequestAsync(userScenario, cameraId);
            SharedLogic.YandexMetricaReporter.ReportEvent(YandexMetricaConstants.Actions.UserLaunchedUserScenario);
            ToastFactory.CreateToast(_context, CustomLocalization.Strings.StartedScenario).Show();
        }

        public void ActivateUserScenarioWithAlert(UserScenario userScenario, Guid cameraId)
        {
            // Cancel only closes the dialog. OK starts the same path as a direct call to
            // ActivateUserScenarioAsync.
            new AlertDialog.Builder(_context)
                .SetTitle(string.Format(CustomLocalization.Strings.UserScenarioWarningDialogTitle, userScenario.Name))
                .SetMessage(CustomLocalization.Strings.UserScenarioWarningDialogDescription)
                .SetNegativeButton(CustomLocalization.Strings.Cancel, (o, e) => { })
                .SetPositiveButton(CustomLocalization.Strings.Ok, async (o, e) => await ActivateUserScenarioAsync(userScenario, cameraId))
                .Create()
                .Show();
        }

        public Task CreateUserScenarioRequestAsync(UserScenario userScenario, Guid cameraId)
        {
            // The Guids use their default hyphenated text form. For example, scenarioid is the
            // scenario's Id and channelid is the camera id passed in.
            var url = $"{_connectionParams.Url}/command?type=runuserscenario&scenarioid={userScenario.Id}&channelid={cameraId}&usertype={_connectionParams.GetUserType()}";
            // A new client is created per request, and credentials and the Active Directory flag
            // are passed on each call.
            return new Brirarel.AndroidHttpClient().GetStringAsync(url, _connectionParams.User, _connectionParams.Password, _connectionParams.UseActiveDirectory, Core.Network.MimeType.NotSpecified);
        }
    }
}
