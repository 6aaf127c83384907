/*
 * Caches the server list in a static field shared by all instances. Every change is written
 * through SerializationUtil to the servers file, and the cache is then swapped for the saved list.
 * The first server in the list is treated as the main one: GetMultipleServersConfig splits it from
 * the rest, and Save moves the saved server into that position. Lookups by Guid match FindServ, or
 * match SenderId as a string when the constructor's flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Helpers.Helpers;
using Core.Helpers.Servers;
using Brirarel.Interfaces;
using Brirarel.Util;
using Manager;

namespace Brirarel.Storage
{
    public class ServersRepository : IRepository<Server>
    {
        /// <summary>
        /// Static, so constructing an instance or writing through any instance replaces the list
        /// that every instance sees.
        /// </summary>
        private static List<Server> _servers;
        private readonly bool _useSenderId;

        public ServersRepository(bool useSenderId = false)
        {
            _useSenderId = useSenderId;
            // Reuses the cached list when it is non-empty; otherwise it loads from disk.
            _servers = GetAll();
        }

        public MultipleServersConfig GetMultipleServersConfig()
        {
            var servers = GetAll();

            if (servers == null || servers.Count == 0)
                return MultipleServersConfig.CreateEmptyConfig();
            
            var server = servers[0];
            // Takes all but the first server; for example, [A, B, C] gives main A and others [B,
            // C].
            var otherServers = servers.Count > 1
                ? servers.TakeLast(servers.Count - 1).ToList()
                : new List<Server>();

            if (otherServers.Any())
                UpdateMainServerUserGroupParams(ref server, otherServers[0]);

            return new MultipleServersConfig(
                server, 
                otherServers.OfType<IServer>().ToList());
        }

        public void SaveMultipleServersConfig(MultipleServersConfig config)
        {
            // OfType drops any entry that is not a Server, so such entries are not saved.
            var allServers = config.GetAllServersWithMain().OfType<Server>().ToList();
            allServers.Save();
            _servers = allServers;
        }

        public Server Get(Guid id)
        {
            if (TryGetExistingServer(id, out var server))
                return server;

            var allServers = GetAll();
            
            // Reached only on a cache miss; GetAll returns the same cache unless it is empty, in
            // which case it reloads from disk first.
            server = _useSenderId
            	? allServers.FirstOrDefault(s => s.SenderId == id.ToString())
            	: allServers.FirstOrDefault(s => s.FindServ == id);

            return server;
        }

        public List<Server> GetAll()
        {
            if (_servers == null)
                _servers = SerializationUtil.ReadServers();
            // An empty cache is not trusted and the file is read again, so after DeleteAll every
            // call rereads the empty file.
            if(!_servers.Any())
                _servers = SerializationUtil.ReadServers();
            return _servers;
        }

        public void Save(Server server)
        {
            var allServers = GetAll();
            allServers.RemoveAll(s => s.FindServ == server.FindServ);
            // Insertion at index 0 makes the saved server the main one in the next
            // GetMultipleServersConfig.
            allServers.Insert(0, server);
            SerializationUtil.Save(allServers);
            _servers = allServers;
        }

        public Task SaveAsync(Server server)
        {
            return Task.Run(() => Save(server));
        }

        public void Delete(Server server)
        {
            Delete(server.FindServ);
        }

        public void Delete(Guid id)
        {
            var allServers = GetAll();
            // Matches FindServ even when the repository looks servers up by SenderId.
            allServers.RemoveAll(s => s.FindServ == id);
            SerializationUtil.Save(allServers);
            _servers = allServers;
        }

        public void DeleteAll()
        {
            var allServers = GetAll();
            allServers.Clear();
            SerializationUtil.Save(allServers);
            _servers = allServers;
        }

        private bool TryGetExistingServer(Guid id, out Server server)
        {
        	server = _useSenderId
        		? _servers.FirstOrDefault(s => s.SenderId == id.ToString())
        		: _servers.FirstOrDefault(s => s.FindServ == id);
        	
            return server != null;
        }

        private void UpdateMainServerUserGroupParams(ref Server mainServer, Server server)
        {
            mainServer.CanPtz = server.CanPtz;
            mainServer.CanReceiveSound = server.CanReceiveSound;
            mainServer.CanRunUserScenarios = server.CanRunUserScenarios;
            mainServer.CanGetTranscodedVideoFromMobileServer = server.CanGetTranscodedVideoFromMobileServer;
            mainServer.EnablePushNotification = server.EnablePushNotification;
        }
    }
}
