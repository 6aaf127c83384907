/*
 * Carries the outcome of a configuration load, together with the server it was loaded into, to
 * FinishedLoadingConfig subscribers.
 */
using System;
using Core.Helpers.Servers;
using Manager;

namespace Brirarel.Network
{
    public class ServerConnectionEventArgs : EventArgs
    {
        public ServerConnectionEventArgs(ServerConnectionState state, Server server)
        {
            State = state;
            Server = server;
        }

        public ServerConnectionState State { get; set; }
        public Server Server { get; set; }
    }
}
