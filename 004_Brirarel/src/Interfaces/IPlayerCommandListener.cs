/*
 * Player control: play a channel with the given connection parameters, or stop.
 */
using Common.Helpers;

namespace Brirarel.Interfaces
{
    public interface IPlayerCommandListener
    {
        void Play(ChannelConnectionParams channelConnectionParams);

        void Stop();
    }
}
