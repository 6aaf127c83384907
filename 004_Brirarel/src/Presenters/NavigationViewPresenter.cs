/*
 * Drives the navigation panel and the connection to the stored main server. Selecting a server by
 * id downloads a fresh config for the main server behind a cancellable progress dialog. On success
 * the config is saved, default views are added when it has none, the home screen opens, the panel
 * refreshes, views are downloaded, and then each other server's push subscription is set one after
 * another. On failure a localized error is shown, and the panel header toggles between the server
 * list and the navigation items.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Util;
using Common.Helpers;
using Core.Helpers;
using Core.Helpers.Servers;
using Core.PushNotification;
using Localization;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Network;
using Brirarel.Storage;
using Brirarel.Util;
using Manager;

namespace Brirarel.Presenters
{
    public class NavigationViewPresenter
    {
        private readonly INavigationView _view;
        private readonly ServersRepository _serversRepository;
        private readonly PushSubscriptionExecutor _subscriptionExecutor;
        private readonly MultipleServersConfigDownloader _multipleServersConfigDownloader;

        private Guid _connectedServerId;
        /// <summary>
        /// Starts on the navigation items; each header click flips it.
        /// </summary>
        private NavigationPanelState _currentNavigationPanelState = NavigationPanelState.DisplayNavigationItems;
        private MultipleServersConfig _config;
        private CancellationTokenSource _configDownloadingCancellationTokenSource;

        /// <summary>
        /// User type strings sent with push subscribe and unsubscribe calls, chosen by the server's
        /// Active Directory flag.
        /// </summary>
        private const string UserTypeBrirarel = "Internal";
        private const string UserTypeActiveDirectory = "ActiveDirectory";

        public NavigationViewPresenter(
            INavigationView view,
            ServersRepository serversRepository,
            Guid connectedServerId,
            PushSubscriptionExecutor subscriptionExecutor)
        {
            _view = view;
            _serversRepository = serversRepository;
            _connectedServerId = connectedServerId;
            _subscriptionExecutor = subscriptionExecutor;

            var loader = new ServerConfigLoader(new AndroidHttpClient());
            _multipleServersConfigDownloader = new MultipleServersConfigDownloader(loader);

            // Holds the stored config whose main server is used for the next download.
            _config = serversRepository.GetMultipleServersConfig();
        }

        public async void OnServerSelected(int serverIndex)
        {
            // ElementAt throws when the index is past the end of the stored servers.
            var server = _serversRepository.GetAll().ElementAt(serverIndex);
            PushSubscriptionCommandResult result;
            // A missing push flag counts as off and leads to unsubscribing, as does a server that
            // doesn't support push.
            if (server.EnablePushNotification.GetValueOrDefault(false) && server.IsServerSupportPushNotification())
            {
                result = await RegisterForPushNotificationsAsync(server);
            }
            else
            {
                result = await UnRegisterForPushNotificationsAsync(server);
            }
            LogPushSubscriptionResult(result);
        }

        public async void OnServerSelected(Guid serverId)
        {
            _view.SetProgressDialogVisibility(true);
            try
            {
                // A new source is made for each download; the cancel button cancels the latest
                // one.
                _configDownloadingCancellationTokenSource = new CancellationTokenSource();
                // The download always targets the main server of the config held here, and the
                // result replaces it only when no exception is thrown.
                _config =
                    await _multipleServersConfigDownloader.GetAsync(_config.MainServer, _configDownloadingCancellationTokenSource.Token);
                OnFinishedLoadingConfig(ServerConnectionState.Successfully);
            }
            catch (OperationCanceledException)
            {
            }
            catch (ConfigLoadingException configLoadingException)
            {
                // A cancelled download ends silently, since the cancel handler already hid the
                // dialog; loader errors pass their own state, and any other exception counts as a
                // connection error.
                OnFinishedLoadingConfig(configLoadingException.ServerConnectionState);
            }
            catch (Exception)
            {
                OnFinishedLoadingConfig(ServerConnectionState.ConnectionError);
            }
        }

        public void OnProgressDialogCancelButtonClicked()
        {
            // Expects a download to have started, since the token source is created only in
            // OnServerSelected by id.
            _configDownloadingCancellationTokenSource.Cancel();
            _view.SetProgressDialogVisibility(false);
            _view.NavigateToPreviousScreenIfNeed();
        }

        public void OnNeedInitializeNavigationPanel()
        {
            var config = _serversRepository.GetMultipleServersConfig();
            // Reads the stored config anew, so the panel lists just its main server, or null if
            // that isn't a Server.
            _view.InitializeNavigationPanel(_currentNavigationPanelState, new[] { config.MainServer as Server }, _connectedServerId);
        }

        public void OnErrorDialogPositiveButtonClicked()
        {
            _view.NavigateToPreviousScreenIfNeed();
        }

        public void OnNavigationPanelHeaderClicked()
        {
            // From DisplayServers it goes to DisplayNavigationItems, and from any other state to
            // DisplayServers.
            _currentNavigationPanelState = _currentNavigationPanelState == NavigationPanelState.DisplayServers
                ? NavigationPanelState.DisplayNavigationItems
                : NavigationPanelState.DisplayServers;
            _view.SetNavigationPanelState(_currentNavigationPanelState);
        }

        public void OnUserDisconnectFromServer()
        {
            _view.NavigateToServersScreen();
        }

        private void OnFinishedLoadingConfig(ServerConnectionState serverConnectionState)
        {
            if (serverConnectionState == ServerConnectionState.Successfully)
            {
                OnSuccessfulConnection();
            }
            else
            {
                OnConnectionError(serverConnectionState);
            }
        }

        private async void OnSuccessfulConnection()
        {
            // The new config is saved before the panel is rebuilt, because
            // OnNeedInitializeNavigationPanel reads the repository rather than _config.
            _connectedServerId = _config.MainServer.Id;
            _serversRepository.SaveMultipleServersConfig(_config);
            // Saves again only if default views had to be created.
            InsertDefaultViewsIfNeed();

            var mainServer = (Server)_config.MainServer;
            var serverAddressParams = new ServerAddressParams(mainServer.IpAddress);
            // Demo servers get a fixed localized label; others show the IP part of the address.
            var title = mainServer.IsDemoServer ? CustomLocalization.Strings.DemoAccess : serverAddressParams.Ip;

            _view.NavigateToHomeScreen(mainServer.FindServ);
            _view.UpdateNavigationPanelHeader(title, mainServer.ServerName);
            _view.SetProgressDialogVisibility(false);

            OnNeedInitializeNavigationPanel();
            // Push subscriptions start only after the view download has finished.
            await _view.DownloadViewsFromServerAsync(mainServer.FindServ);

            // The main server is left out; the other servers are handled one at a time, each
            // awaited before the next.
            foreach (var server in _config.GetServersWithoutMain().OfType<Server>()) 
            {
                PushSubscriptionCommandResult result;
                // Each server is subscribed by its own push flag.
                if (server.EnablePushNotification.GetValueOrDefault(false) && server.IsServerSupportPushNotification())
                {
                    result = await RegisterForPushNotificationsAsync(server);
                }
                else
                {
                    result = await UnRegisterForPushNotificationsAsync(server);
                }

                LogPushSubscriptionResult(result);
            }
        }

        private void OnConnectionError(ServerConnectionState state)
        {
            _view.SetProgressDialogVisibility(false);
            _view.ShowErrorDialog(string.Empty, ErrorLocalizer.GetConnectErrorDiscription(state));
        }

        private Task<PushSubscriptionCommandResult> RegisterForPushNotificationsAsync(Server s)
        {
            // A missing Active Directory flag counts as an internal user.
            var userType = s.UseActiveDirectory.GetValueOrDefault(false) ? UserTypeActiveDirectory : UserTypeBrirarel;
            return _subscriptionExecutor.TrySubscribeAsync(s.Address, s.UserName, s.Password, userType);
        }

        private Task<PushSubscriptionCommandResult> UnRegisterForPushNotificationsAsync(Server s)
        {
            var userType = s.UseActiveDirectory.GetValueOrDefault(false) ? UserTypeActiveDirectory : UserTypeBrirarel;
            return _subscriptionExecutor.TryUnsubscribeAsync(s.Address, s.UserName, s.Password, userType);
        }

        private void LogPushSubscriptionResult(PushSubscriptionCommandResult result)
        {
            // Error and EmptyResult share one log message and LoginFailed has another; other
            // results are not logged, and nothing is logged when no log is set.
            switch (result)
            {
                case PushSubscriptionCommandResult.Error:
                case PushSubscriptionCommandResult.EmptyResult:
                    ApplicationManager.Log?.LogError(new Exception("Ошибка при регистрации на сервере для получения уведомлений"), "2410E77D-3E5B-402D-8F4F-2AB7F222913C", "Неизвестная ошибка", false);
                    break;
                case PushSubscriptionCommandResult.LoginFailed:
                    ApplicationManager.Log?.LogError(new Exception("Ошибка при регистрации на сервере для получения уведомлений"), "2410E77D-3E5B-402D-8F4F-2AB7F222913C", "Пустой идентификатор", false);
                    break;
            }
        }

        private void InsertDefaultViewsIfNeed()
        {
            var serverViews = _config.GetViews();
            // A null or empty view list gets default views, which are saved at once.
            if (serverViews != null && serverViews.Any())
            {
                return;
            }

            _config.CreateDefaultViews(true);
            _serversRepository.SaveMultipleServersConfig(_config);
        }
    }
}
