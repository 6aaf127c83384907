/*
 * Reads the server list from disk on every call and writes one server back at the front of the
 * list, the slot ServersRepository treats as the main server, after removing any entry with the
 * same FindServ.
 */
using System.Collections.Generic;
using Brirarel.Util;
using Manager;

namespace Brirarel.Storage
{
    public class ServersProvider : IServersProvider
    {
        public IEnumerable<Server> GetServers()
        {
            return SerializationUtil.ReadServers();
        }

        public void SaveServer(Server server)
        {
            var servers = SerializationUtil.ReadServers();
            servers.RemoveAll(s=> s.FindServ == server.FindServ);
            servers.Insert(0, server);
            SerializationUtil.Save(servers);
        }
    }
}
