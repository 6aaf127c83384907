/*
 * Stores views inside the servers configuration rather than in a file of their own. Each call asks
 * ServersRepository for a fresh MultipleServersConfig, reads or replaces its views, and writes the
 * whole config back with SaveMultipleServersConfig. Because a config is built on every call, each
 * call also repeats the copy of settings onto the main server done there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Helpers.Helpers;
using Brirarel.Interfaces;
using Manager;

namespace Brirarel.Storage
{
    public class ViewsRepository : IRepository<UserView>
    {
        private readonly Guid _serverId;
        private readonly ServersRepository _serversRepository;

        public ViewsRepository(Guid serverId, ServersRepository serversRepository)
        {
            _serverId = serverId;
            _serversRepository = serversRepository;
        }

        public UserView Get(Guid id)
        {
            // Gives null when no view has the id.
            return _serversRepository
                .GetMultipleServersConfig()
                .GetViews().OfType<UserView>()
                .FirstOrDefault(v => v.Id == id);
        }

        public List<UserView> GetAll()
        {
            return _serversRepository
                .GetMultipleServersConfig()
                .GetViews().OfType<UserView>()
                .ToList();
        }

        public void Save(UserView view)
        {
            var multipleServersConfig = _serversRepository.GetMultipleServersConfig();
            // OfType keeps only UserView entries, so only those are passed back to SetViews.
            var views = multipleServersConfig.GetViews().OfType<UserView>().ToList();
            views.RemoveAll(v => v.Id == view.Id);
            // A saved view, whether new or updated, is placed last.
            views.Add(view);
            
            multipleServersConfig.SetViews(views.OfType<IView>().ToList());
            
            _serversRepository.SaveMultipleServersConfig(multipleServersConfig);
        }

        public Task SaveAsync(UserView view)
        {
            return Task.Run(() => Save(view));
        }

        public void Delete(UserView view)
        {
            Delete(view.Id);
        }

        public void Delete(Guid id)
        {
            var multipleServersConfig = _serversRepository.GetMultipleServersConfig();
            var views = multipleServersConfig.GetViews().OfType<UserView>().ToList();
            views.RemoveAll(v => v.Id == id);
            multipleServersConfig.SetViews(views.OfType<IView>().ToList());
            _serversRepository.SaveMultipleServersConfig(multipleServersConfig);
        }

        public void DeleteAll()
        {
        }
    }
}
