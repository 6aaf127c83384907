/*
 * Exposes Server records through the repository interface by forwarding calls to the shared
 * SQLiteDatabaseManager with the stored application context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Brirarel.Interfaces;
using Brirarel.Storage.SqLite;
using Manager;

namespace Brirarel.Models
{
    public class SqLiteServersRepository : IRepository<Server>
    {
        private readonly Context _appContext;

        public SqLiteServersRepository(Context appContext)
        {
            _appContext = appContext;
        }

        /// <summary>
        /// Looks the server up by id, passing Guid.Empty and false as the extra arguments.
        /// </summary>
        public Server Get(Guid id) => SQLiteDatabaseManager.Instance.GetServerById(_appContext, id, Guid.Empty, false);

        public List<Server> GetAll() => SQLiteDatabaseManager.Instance.GetServers(_appContext);

        public void Save(Server entity)
        {
            SQLiteDatabaseManager.Instance.InsertServer(_appContext, entity, true);
        }

        public Task SaveAsync(Server entity) => Task.CompletedTask;

        /// <summary>
        /// Deletes by the entity's FindServ value, while the other overload deletes by the given
        /// id.
        /// </summary>
        public void Delete(Server entity) => SQLiteDatabaseManager.Instance.DeleteServer(_appContext, entity.FindServ);

        public void Delete(Guid id) => SQLiteDatabaseManager.Instance.DeleteServer(_appContext, id);

        public void DeleteAll()
        {
        }
    }
}
