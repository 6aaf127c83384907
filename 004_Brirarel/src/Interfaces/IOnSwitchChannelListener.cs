/*
 * Receives a camera to switch to, together with the current server.
 */
using Manager;

namespace Brirarel.Interfaces
{
    public interface IOnSwitchChannelListener
    {
        void OnSwitchChannel(Camera channel, Server currentServer);
    }
}
