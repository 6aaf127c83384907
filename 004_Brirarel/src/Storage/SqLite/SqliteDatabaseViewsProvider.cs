/*
 * Saves views by passing them to SQLiteDatabaseManager.InsertGrid with the context given at
 * construction, under the given server id.
 */
using System;
using Android.Content;
using Manager;
using Brirarel.Interfaces;

namespace Brirarel.Storage.SqLite
{
    public class SqliteDatabaseViewsProvider : IViewsProvider
    {
        private readonly Context _context;

        public SqliteDatabaseViewsProvider(Context context)
        {
            _context = context;
        }

        public void InsertView(Guid serverId, UserView view)
        {
            SQLiteDatabaseManager.Instance.InsertGrid(_context, serverId, view);
        }
    }
}
