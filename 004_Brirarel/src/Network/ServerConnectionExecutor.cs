/*
 * Sets the shared HTTP client's authorization from the server's credentials. Unless the entry is a
 * demo one, it resolves the server address through the cloud connection endpoint, then hands over
 * to ServerConfigLoader.ConnectToServer. The token source passed in is kept, so
 * CancelCurrentConnection can cancel the latest attempt. A cancellation noticed after the
 * configuration load suppresses the event, while failures before that point are still reported.
 * Events are raised on the worker thread, so handlers that touch UI must marshal the call
 * themselves.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Helpers;
using Core.Helpers;
using static Core.Helpers.SharedLogic;
using Brirarel.Util;
using Manager;
using Newtonsoft.Json.Linq;

namespace Brirarel.Network
{
    /// <summary>
    /// Runs the cloud sign-in (not for a demo entry) and configuration load on a worker thread and
    /// reports the outcome through FinishedLoadingConfig.
    /// </summary>
    public class ServerConnectionExecutor
    {
        /// <summary>
        /// Does the configex download and parsing once the address is known.
        /// </summary>
        private readonly ServerConfigLoader _configLoader;

        private CancellationTokenSource _currentTokenSource;

        public event EventHandler<ServerConnectionEventArgs> FinishedLoadingConfig;

        public ServerConnectionExecutor(ServerConfigLoader configLoader)
        {
            _configLoader = configLoader;
        }

        /// <summary>
        /// If the token is already cancelled when Task.Run would start the delegate, the delegate
        /// never runs, no event is raised and the returned task ends cancelled.
        /// </summary>
        public Task ConnectToServerAsync(Server server, CancellationTokenSource tokenSource)
        {
            _currentTokenSource = tokenSource;
            return Task.Run(async () =>
            {
                try
                {
                    Core.Helpers.SharedLogic.HttpClient.SetAuthorizationHeader(server.User, server.PasswordNotHesh);
                    // A demo entry loads its configuration from its own address; an account
                    // gets its address from the cloud sign-in.
                    if (!server.IsForDemoAccess())
                    {
                        // The connection endpoint address is read through PreferencesHelper under
                        // the pref_cloud_connection_url key.
                        var connectionMethodResult = await Core.Helpers.SharedLogic.HttpClient.GetAsync(PreferencesHelper.GetAddress(Android.App.Application.Context, "pref_cloud_connection_url", "https://cloud.videoservice.example/api/v1/connection"), null);
                        if (!connectionMethodResult.IsSuccessStatusCode)
                        {
                            // A 401 from the cloud means bad credentials; any other non-success
                            // status is reported as Unknown. In both cases the configuration is
                            // not loaded.
                            var state = connectionMethodResult.StatusCode == System.Net.HttpStatusCode.Unauthorized
                                ? Core.Helpers.Servers.ServerConnectionState.IncorrectLoginOrPassword
                                : Core.Helpers.Servers.ServerConnectionState.Unknown;
                            RaiseFinishedLoadingConfig(new ServerConnectionEventArgs(state, server));
                            return;
                        }

                        var content = await connectionMethodResult.Content.ReadAsStringAsync();
                        var serverDetailsContent = JObject.Parse(content);
                        // A response without serverUrl leaves Address null.
                        serverDetailsContent.TryGetValue("serverUrl", out JToken urlToken);
                        server.Address = urlToken?.ToString();
                    }
                    
                    var reqParams = new ServerConnectionParams(server.Address,
                        server.UserName,
                        server.Password,
                        UserSessionHelper.DeviceId, server.UseActiveDirectory ?? false);
                    var connectionState = await _configLoader.ConnectToServer(server, reqParams);
                    
                    // Cancellation is checked only here, after the load, so a cancelled attempt
                    // still finishes its requests but raises no event.
                    if (tokenSource.IsCancellationRequested)
                    {
                        return;
                    }

                    RaiseFinishedLoadingConfig(new ServerConnectionEventArgs(connectionState, server));
                }
                catch (Exception e)
                {
                    // Any exception during sign-in or loading, such as a network error or invalid
                    // JSON, is reported as ConnectionError, with no cancellation check.
                    ApplicationManager.Log.LogError(e, "CBAC6574-479B-4319-9F96-734D0A7F87F5",
                        "Couldn't to connect to the brirarel cloud server");
                    RaiseFinishedLoadingConfig(new ServerConnectionEventArgs(Core.Helpers.Servers.ServerConnectionState.ConnectionError, server));
                }
            }, tokenSource.Token);
        }

        /// <summary>
        /// Cancels only the most recently passed token source, because earlier attempts are not
        /// tracked.
        /// </summary>
        public void CancelCurrentConnection()
        {
            _currentTokenSource?.Cancel();
        }

        /// <summary>
        /// Protected and virtual, so a subclass can change how the event is raised; it is called
        /// from the worker task.
        /// </summary>
        protected virtual void RaiseFinishedLoadingConfig(ServerConnectionEventArgs e)
        {
            FinishedLoadingConfig?.Invoke(this, e);
        }
    }
}
