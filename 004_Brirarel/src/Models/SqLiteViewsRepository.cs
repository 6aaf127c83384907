/*
 * Exposes the user views of one server, fixed at construction, through the repository interface.
 * Reads load the whole server through SQLiteDatabaseManager and take its Views. Saves and deletes
 * call the grid methods with the stored server id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Brirarel.Interfaces;
using Brirarel.Storage.SqLite;
using Manager;

namespace Brirarel.Models
{
    public class SqLiteViewsRepository : IRepository<UserView>
    {
        private readonly Context _appContext;

        private readonly Guid _serverId;

        public SqLiteViewsRepository(Context appContext, Guid serverId)
        {
            _appContext = appContext;
            _serverId = serverId;
        }

        public UserView Get(Guid id)
        {
            // Returns null when no view has this id; each call reloads the server from the
            // database.
            return SQLiteDatabaseManager.Instance.GetServerById(_appContext, _serverId, Guid.Empty, false).Views.FirstOrDefault(view => view.Id == id);
        }

        public List<UserView> GetAll()
        {
            return SQLiteDatabaseManager.Instance.GetServerById(_appContext, _serverId, Guid.Empty, false).Views;
        }

        public void Save(UserView entity)
        {
            SQLiteDatabaseManager.Instance.InsertGrid(_appContext, _serverId, entity);
        }

        public Task SaveAsync(UserView entity) => Task.CompletedTask;

        public void Delete(UserView entity)
        {
            SQLiteDatabaseManager.Instance.DeleteGrid(_appContext, _serverId, entity.Id);
        }

        public void Delete(Guid id)
        {
            SQLiteDatabaseManager.Instance.DeleteGrid(_appContext, _serverId, id);
        }

        public void DeleteAll()
        {
        }
    }
}
