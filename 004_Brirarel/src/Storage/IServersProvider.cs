using Manager;
using System.Collections.Generic;

namespace Brirarel.Storage
{
    /// <summary>
    /// A separate server storage contract in another namespace that uses SaveServer.
    /// </summary>
    public interface IServersProvider
    {
        IEnumerable<Server> GetServers();

        void SaveServer(Server server);
    }
}
