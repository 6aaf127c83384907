/*
 * Adapts the base ServerViewsProvider to the stored multi-server configuration. Server views live
 * in the main server's Views list, which is reached by casting the MainServer to Server. The base
 * class calls the three overrides to add or replace a view, to hand a view over to the user and to
 * persist the result. Each save writes the whole configuration through the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Helpers.Helpers;
using Core.Helpers.Logger;
using Core.Helpers.Profiles;
using Core.Helpers.Servers;
using Core.Network;
using Brirarel.Storage;
using Manager;

namespace Brirarel.Network
{
    /// <summary>
    /// Keeps the main server's read-only server views in step with the server's shared views and
    /// saves the configuration.
    /// </summary>
    public class AndroidServerViewsProvider : ServerViewsProvider
    {
        private readonly MultipleServersConfig _config;
        private readonly ServersRepository _repository;

        /// <summary>
        /// The base class gets only the main server, so every view operation here acts on that
        /// server's list.
        /// </summary>
        public AndroidServerViewsProvider(IHttpClient httpClient, ILogger logger, MultipleServersConfig config, ServersRepository repository)
            : base(httpClient, logger, config.MainServer)
        {
            _config = config;
            _repository = repository;
        }

        /// <summary>
        /// Assumes MainServer is a Server. Any other IServer makes this cast throw.
        /// </summary>
        private List<UserView> Views => ((Server)_config.MainServer).Views;

        protected override void CreateNewViewAndAddInViews(Profile profile)
        {
            // Removing first makes re-creation a replacement, so a profile loaded twice leaves one
            // view with its Id, not duplicates.
            Views.RemoveAll(v => v.Id == profile.Id);
            Views.Add(new UserView
            {
                Id = profile.Id,
                Name = profile.Name,
                GreedView = profile.GridType.ConvertToGreed(),
                Dict = profile.Cameras,
                IsServerView = true
            });
        }

        protected override void MakeViewEditable(Guid profileId)
        {
            // Clearing IsServerView turns every view with this id into a user-editable view. The
            // view stays in the list.
            foreach (var view in Views.Where(v => v.Id == profileId))
                view.IsServerView = false;
        }

        protected override void SaveServer(IEnumerable<IView> views)
        {
            // The views argument is not used; the whole configuration is saved, including the
            // views changed above.
            _repository.SaveMultipleServersConfig(_config);
        }
    }
}
