/*
 * Serves servers from the SQLiteDatabaseManager singleton, using the context given at
 * construction. Database errors are logged inside the manager, so reads return an empty list
 * instead of throwing.
 */
using System.Collections.Generic;
using Android.Content;
using Manager;

namespace Brirarel.Storage.SqLite
{
    public class SqliteDatabaseServersProvider : IServersProvider 
    {
        private readonly Context _context;

        public SqliteDatabaseServersProvider(Context context)
        {
            _context = context;
        }

        public IEnumerable<Server> GetServers()
        {
            return SQLiteDatabaseManager.Instance.GetServers(_context);
        }

        public void SaveServer(Server server)
        {
        }
        
        public void InsertServer(Server server)
        {
            SQLiteDatabaseManager.Instance.InsertServer(_context, server);
        }
    }
}
