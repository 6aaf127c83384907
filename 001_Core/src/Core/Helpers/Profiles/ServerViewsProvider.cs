/*
 * Fetches view profiles from the server over HTTP and reconciles them with the server's local view
 * list. LoadProfilesAsync skips demo servers and servers older than 2.6. Otherwise it builds
 * connection parameters, awaits GetProfilesAsync and hands the result to UpdateViewsInServer.
 * Subclasses supply the view-specific steps: creating a view from a profile, making a view
 * editable and saving. Any exception from fetching, parsing or reconciling is logged in
 * LoadProfilesAsync and not rethrown.
 */
using Common.Helpers;
using Brirarel.Util.Extensions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Network;
using Core.Helpers.Logger;
using Core.Helpers.Helpers;

namespace Core.Helpers.Profiles
{
    public abstract class ServerViewsProvider : IProfilesProvider
    {
        private readonly IHttpClient _httpClient;
        private readonly ILogger _logger;
        private readonly IServer _server;

        public ServerViewsProvider(IHttpClient httpClient, ILogger logger, IServer server)
        {
            _httpClient = httpClient;
            _logger = logger;
            _server = server;
        }

        public async Task LoadProfilesAsync()
        {
            // Both early exits return without reading or changing any views.
            if (_server.IsDemoServer) return;
            if (_server.VersionOfServer < new Version(2, 6))return;

            var connectionParam = new ServerConnectionParams(_server.IpAddress, _server.User, _server.PasswordHash,
                Guid.NewGuid(), _server.IsActiveDirectoryUser);

            try
            {
                UpdateViewsInServer(await GetProfilesAsync(connectionParam));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "0109FA09-DF68-4CCE-9EFF-2582F97B48F7", "Ошибка получения видов с сервера");
            }
        }

        public async Task<IEnumerable<Profile>> GetProfilesAsync(ServerConnectionParams connectionParams)
        {
            try
            {
                var requestUrl = CreateProfilesRequestUrl(connectionParams);
                var login = connectionParams.User;
                var password = connectionParams.Password;
                // Only the exact string "ActiveDirectory" selects Active Directory authentication
                // for the HTTP call.
                var isActiveDirectoryUser = connectionParams.GetUserType() == "ActiveDirectory";

                // Select is lazy, so Profile.FromJsonObject runs only when UpdateViewsInServer
                // enumerates the result. Errors in individual profiles therefore surface there and
                // reach LoadProfilesAsync's catch rather than this one.
                return JArray.Parse(await _httpClient.GetStringAsync(requestUrl, login, password, isActiveDirectoryUser))
                    .Select(Profile.FromJsonObject);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "0109FA09-DF68-4CCE-9EFF-2582F97B40F7", "Error while parsing profiles JSON");
                // A failed request is no empty list: the caller keeps its views as they are.
                throw;
            }
        }

        protected abstract void CreateNewViewAndAddInViews(Profile profile);

        protected abstract void MakeViewEditable(Guid profileId);

        protected abstract void SaveServer(IEnumerable<IView> views);

        /// <summary>
        /// Works on a separate list holding only the server views. Each profile is matched by
        /// ViewId against Profile.Id and removed from that list. An equal view is kept, and
        /// anything else gets a new view. Views left in the list have no matching profile; they are
        /// made editable and are the only ones passed to SaveServer.
        /// </summary>
        private void UpdateViewsInServer(IEnumerable<Profile> profiles)
        {
            var views = _server.ViewsList.Where(view => view.IsServerView).ToList();

            foreach (var profile in profiles)
            {
                // This runs on each profile before the lookup and IsEqualsProfile, so the
                // comparison sees the profile after this call.
                profile.RemoveMissingCamerasFromGrids(_server);
                var serverView = views.FirstOrDefault(view => view.ViewId == profile.Id);
                // Remove also runs when no view matched; List.Remove of null then just returns
                // false. A matched view that differs from its profile is removed too, so it is
                // neither made editable nor saved here.
                views.Remove(serverView);

                if (serverView != null && serverView.IsEqualsProfile(profile))
                    serverView.IsServerView = true;
                else
                    CreateNewViewAndAddInViews(profile);
            }

            foreach (var view in views) MakeViewEditable(view.ViewId);

            SaveServer(views);
        }

        private string CreateProfilesRequestUrl(ServerConnectionParams serverConnectionParams)
        {
            var url = serverConnectionParams.Url;
            var usertype = serverConnectionParams.GetUserType();
            // Grids are requested along with the profiles, and the response is asked for as JSON.
            return $"{url}/command?type=getprofiles&usertype={usertype}&withgrids=true&responsetype=json";
        }
    }
}
