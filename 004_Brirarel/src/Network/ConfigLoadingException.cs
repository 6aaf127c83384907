using System;
using Core.Helpers.Servers;

namespace Brirarel
{
    /// <summary>
    /// A server configuration could not be loaded; ServerConnectionState tells why.
    /// </summary>
    public class ConfigLoadingException : Exception
    {
        public ConfigLoadingException(ServerConnectionState serverConnectionState)
            : base($"Configuration loading failed: {serverConnectionState}")
        {
            ServerConnectionState = serverConnectionState;
        }

        public ServerConnectionState ServerConnectionState { get; }
    }
}
