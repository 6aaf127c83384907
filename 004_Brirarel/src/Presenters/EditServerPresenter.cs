/*
 * Drives the screen that creates or edits the server account. Construction either loads the main
 * server of the stored config, since any non-empty id means edit mode, or builds a new server with
 * a fresh id. In edit mode the password field shows a placeholder, and the UserStart, UserCancel
 * and UserChange handlers swap it out and track whether a new password was really typed.
 * OnOkButtonPressed fills in the server's fixed connection settings plus the login and password,
 * stores it as the only server of a new config, marks it for auto-connect and reports its id back
 * to the view.
 */
using System;
using System.Collections.Generic;
using Android.Media;
using Common.Util;
using Core.Helpers;
using Core.Helpers.Helpers;
using Core.Helpers.Servers;
using Brirarel.Interfaces;
using Brirarel.Storage;
using Manager;

namespace Brirarel.Presenters
{
    public class EditServerPresenter
    {
        private const string DefaultPort = "8080";
        private const string DefaultSslPort = "18080";
        /// <summary>
        /// Shown in place of the real password, so the stored one never appears in the field.
        /// </summary>
        private const string PasswordPlaceholder = "*****";
        private readonly IEditServerView _view;
        private readonly ServersRepository _serversProvider;
        private readonly IApplicationConfigProvider _configProvider;

        private Server _edittingServer;
        private string _serverPortBeforeSecureConnectionChose;
        /// <summary>
        /// Set once the user types in the field; until then the stored plain password is kept on
        /// save.
        /// </summary>
        private bool _passwordChanged;
        private bool _isEditServerState;

        public EditServerPresenter(
            IEditServerView view,
            ServersRepository serversProvider,
            IApplicationConfigProvider configProvider,
            Guid edittingServerId)
        {
            _view = view;
            _serversProvider = serversProvider;
            _configProvider = configProvider;

            InitializeEdittingServer(edittingServerId);
        }

        public void OnBackButtonPressed()
        {
            _view.CancelEditting();
        }

        public void OnOkButtonPressed()
        {
            // Address, name and flags are fixed values; only the login and the password come from
            // the view.
            _edittingServer.Address = "cloud.vms.example";
            _edittingServer.ServerName = "CloudServer";
            _edittingServer.UserName = _view.Login;
            _edittingServer.UseSsl = true;
            _edittingServer.EnablePushNotification = true;
            _edittingServer.UseActiveDirectory = false;
            _edittingServer.PasswordNotHesh = CreatePassword();
            // The hash is taken from the plain password just stored in PasswordNotHesh.
            _edittingServer.Password = GetMd5Password(_edittingServer.PasswordNotHesh);

            // A new config with an empty list of other servers replaces whatever config was stored
            // before.
            var config = new MultipleServersConfig(_edittingServer, new List<IServer>());
            _serversProvider.SaveMultipleServersConfig(config);
            _configProvider.SaveAutoconnectingServerId(_edittingServer.FindServ);
            _view.FinishEditting(_edittingServer.FindServ);
        }

        public void OnViewAppear()
        {
            // Falls back to DefaultPort when the address yields no port; for example, an address
            // without a port records "8080".
            var serverPort = new ServerAddressParams(_edittingServer.Address).Port;
            serverPort = string.IsNullOrEmpty(serverPort) ? DefaultPort : serverPort;
            _serverPortBeforeSecureConnectionChose = serverPort;

            _view.Password = _isEditServerState ? PasswordPlaceholder : string.Empty;
        }

        public void UserCancelEditPassword()
        {
            if (!_passwordChanged)
            {
                // Puts the placeholder back only if the user left the field without typing
                // anything.
                _view.Password = _isEditServerState ? PasswordPlaceholder : string.Empty;
            }
        }

        public void UserStartEditPassword()
        {
            // Clears the placeholder so typing starts from an empty field.
            if (_isEditServerState && !_passwordChanged)
            {
                _view.Password = string.Empty;
            }
        }

        public void UserChangePassword()
        {
            _passwordChanged = true;
        }

        private void InitializeEdittingServer(Guid edittingServerId)
        {
            if (edittingServerId != Guid.Empty)
            {
                var config = _serversProvider.GetMultipleServersConfig();
                // The id itself is not looked up: edit mode always takes the stored main server,
                // and the cast yields null if that server isn't a Server.
                _edittingServer = config.MainServer as Server;
                _isEditServerState = true;
                return;
            }
            _edittingServer = new Server
            {
                Address = "cloud.vms.example",
                ServerName = "CloudServer",
                UseSsl = true,
                UseActiveDirectory = false,
                EnablePushNotification = true,
                UserName = "user",
                Password = string.Empty,
                FindServ = Guid.NewGuid()
            };
        }

        private string CreatePassword()
        {
            // An untouched field keeps the stored plain password.
            if (!_passwordChanged)
            {
                return _edittingServer.PasswordNotHesh;
            }

            return _view.Password;
        }

        private string GetMd5Password(string rawPasswordStr)
        {
            // Null or empty passwords are returned unhashed, so an empty password stays empty.
            if (!string.IsNullOrEmpty(rawPasswordStr))
            {
                return Md5.Md5Hash(rawPasswordStr);
            }

            return rawPasswordStr;
        }

        private string GetBase64Password(string rawPasswordStr)
        {
            if (string.IsNullOrEmpty(rawPasswordStr))
            {
                return rawPasswordStr;
            }

            return System.Web.HttpUtility.UrlEncode(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(rawPasswordStr)));
        }
    }
}
