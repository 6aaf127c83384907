/*
 * Receives requests to start video for given connection parameters, to stop it, or to pause it.
 */
using Common.Helpers;

namespace Brirarel.Interfaces
{
    public interface IVideoRequestListener
    {
        void OnVideoRequested(ChannelConnectionParams channelConnectionParams);

        void OnStopRequested();

        void OnPauseRequested();
    }
}
