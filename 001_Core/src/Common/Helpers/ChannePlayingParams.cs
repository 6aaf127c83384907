/*
 * Immutable pair of channel identifier and video mode, which ChannelConnectionParams exposes as Id
 * and VideoMode.
 */
using System;

namespace Common.Helpers
{
    public class ChannePlayingParams
    {
        public Guid ChannelId { get; }
        public VideoModeTypes VideoMode { get; }

        public ChannePlayingParams(Guid channelId, VideoModeTypes videoMode)
        {
            ChannelId = channelId;
            VideoMode = videoMode;
        }
    }
}
