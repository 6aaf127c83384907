using Manager;
using System.Collections.Generic;

namespace Brirarel.Storage
{
    /// <summary>
    /// Server storage contract that uses SaveServer.
    /// </summary>
    public interface IServersProvider
    {
        IEnumerable<Server> GetServers();

        void SaveServer(Server server);
    }
}
