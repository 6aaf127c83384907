/*
 * Presents the server's shared profiles for import and tracks which ones the user picked.
 * LoadProfilesAsync resets the selection, fetches the profiles and prunes cameras the server
 * lacks. It then hands the profile-to-selected map to the view. ToggleProfile flips one entry and
 * enables the import button while any entry is picked. ImportSelectedProfiles saves each picked
 * profile as a new local view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Helpers;
using Core.Helpers.Helpers;
using Core.Helpers.Profiles;
using Brirarel.Storage;
using Brirarel.Util.Extensions;
using Manager;

namespace Brirarel.Presenters
{
    /// <summary>
    /// Lists the server's shared views and imports the chosen ones as local, editable views.
    /// </summary>
    public class ProfilesImportPresenter
    {
        private readonly IProfilesImportView _view;
        private readonly IProfilesProvider _provider;
        private readonly IServer _server;
        /// <summary>
        /// Profile to selected flag. Only profiles loaded by the last LoadProfilesAsync are keys.
        /// </summary>
        private readonly Dictionary<Profile, bool> _profiles = new Dictionary<Profile, bool>();

        public ProfilesImportPresenter(IProfilesImportView view, IProfilesProvider provider, IServer server)
        {
            _view = view;
            _provider = provider;
            _server = server;
        }

        public async Task LoadProfilesAsync()
        {
            _view.SetLoadingIndicatorVisiblity(true);
            // The selection is about to be reset, so import stays disabled until ToggleProfile
            // picks something.
            _view.SetImportButtonAvailability(false);
            _profiles.Clear();
            try
            {
                // A fresh Guid is created for every load; the rest comes from the stored server.
                var connectionParams = new ServerConnectionParams(_server.IpAddress, _server.User, _server.PasswordHash, Guid.NewGuid(), _server.IsActiveDirectoryUser);
                foreach (var profile in await _provider.GetProfilesAsync(connectionParams))
                {
                    // Drops cameras that are missing on the server from the profile's grids before
                    // it is offered.
                    profile.RemoveMissingCamerasFromGrids(_server);
                    _profiles[profile] = false;
                }
            }
            catch (Exception e)
            {
                // Errors are only logged. The view then gets whatever profiles were added before
                // the failure, possibly none, and the indicator still hides.
                ApplicationManager.Log.LogError(e, "3E8B6D12-7F4A-4C09-B5D1-9A2E6C0F7B44", "LoadProfilesAsync");
            }

            _view.ShowProfiles(_profiles);
            _view.SetLoadingIndicatorVisiblity(false);
        }

        public void ToggleProfile(Profile profile)
        {
            // Throws KeyNotFoundException for a profile that is not from the last load.
            _profiles[profile] = !_profiles[profile];
            _view.SetImportButtonAvailability(_profiles.ContainsValue(true));
        }

        public void ImportSelectedProfiles(ViewsRepository repository)
        {
            foreach (var profile in _profiles.Where(p => p.Value).Select(p => p.Key))
            {
                // Each import gets a new Id, so it never replaces the server's view with the
                // profile's id, and importing twice gives two views.
                repository.Save(new UserView
                {
                    Id = Guid.NewGuid(),
                    Name = profile.Name,
                    GreedView = profile.GridType.ConvertToGreed(),
                    Dict = profile.Cameras
                });
            }
        }
    }
}
