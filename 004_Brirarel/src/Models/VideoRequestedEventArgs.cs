/*
 * Event data for a video request: the channel connection parameters and whether realtime viewing
 * is allowed.
 */
using System;
using Common.Helpers;

namespace Brirarel.Models
{
	public class VideoRequestedEventArgs : EventArgs
    {
        public ChannelConnectionParams ChannelConnectionParams { get; set; }

        public bool RealtimeAllowed { get; set; }
        public VideoRequestedEventArgs(ChannelConnectionParams channelConnectionParams, bool realTimeAllowed)
        {
            ChannelConnectionParams = channelConnectionParams;
            RealtimeAllowed = realTimeAllowed;
        }
    }
}
