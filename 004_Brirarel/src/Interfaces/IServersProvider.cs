/*
 * Supplies the known servers and inserts a new one.
 */
using Manager;
using System.Collections.Generic;

namespace Brirarel.Interfaces
{
    public interface IServersProvider
    {
        IEnumerable<Server> GetServers();

        void InsertServer(Server server);
    }
}
