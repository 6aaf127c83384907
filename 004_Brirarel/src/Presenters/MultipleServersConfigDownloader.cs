using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Helpers.Helpers;
using Core.Helpers.Servers;
using Brirarel.Network;
using Manager;

namespace Brirarel.Presenters
{
    /// <summary>
    /// Loads the configuration of the main server, then of every server it lists with a connection
    /// address, with the main server's credentials. The main server keeps its id, plain password,
    /// views, name and demo flags. A failed load throws ConfigLoadingException.
    /// </summary>
    public class MultipleServersConfigDownloader
    {
        private readonly ServerConfigLoader _loader;

        public MultipleServersConfigDownloader(ServerConfigLoader loader)
        {
            _loader = loader;
        }

        public async Task<MultipleServersConfig> GetAsync(IServer mainServer, CancellationToken cancellationToken)
        {
            var main = (Server) await _loader.GetAsync(mainServer.IpAddress, mainServer.User, mainServer.PasswordHash, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            main.FindServ = mainServer.Id;
            main.PasswordNotHesh = mainServer.OriginalPassword;
            main.ViewsList = mainServer.ViewsList ?? new List<IView>();
            if (mainServer is Server stored)
            {
                (main.IsDemo, main.IsVestaDemo, main.ServerName) = (stored.IsDemo, stored.IsVestaDemo, stored.ServerName);
            }

            var servers = new List<IServer>();
            // The configuration lists the main server itself (its SenderId) among its servers.
            foreach (var address in main.ServersAddressDict.Where(a => !a.Key.ToString().Equals(main.SenderId, System.StringComparison.OrdinalIgnoreCase)).ToList())
            {
                var server = (Server) await _loader.GetAsync(address.Value, main.UserName, main.Password, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
                server.ServerName = main.ServersDict.TryGetValue(address.Key, out var name) ? name : server.ServerName;
                server.PasswordNotHesh = main.PasswordNotHesh;
                servers.Add(server);
            }

            return new MultipleServersConfig(main, servers);
        }
    }
}
