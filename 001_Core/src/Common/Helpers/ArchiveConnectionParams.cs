/*
 * Builds the request URL for archive playback of a channel. It reuses the server, channel, video
 * and audio settings held by the base class and adds the start time, speed and direction taken
 * from an ArchivePlayingParams. Callers reach CreateQuery through the inherited GetQueryString.
 */
using System;
using System.Globalization;

namespace Common.Helpers
{
    public class ArchiveConnectionParams: ChannelConnectionParams
    {
        public readonly ArchivePlayingParams ArchivePlayingParams;
        /// <summary>
        /// Day.month.year with 24-hour time; formatting with the invariant culture keeps the
        /// separators and digits independent of the current locale.
        /// </summary>
        private const string DateTimeFormat = "dd.MM.yyyy HH:mm:ss";

        public ArchiveConnectionParams(ChannePlayingParams channelParams, ServerConnectionParams serverParams, VideoPlayingParams videoParams, AudioPlayingParams soundParams, ArchivePlayingParams archiveParams)
            :base(channelParams, serverParams, videoParams, soundParams)
        {
            ArchivePlayingParams = archiveParams;
        }

        public DateTime StartTime => ArchivePlayingParams.StartTime;
        public ArchiveSpeedValue Speed => ArchivePlayingParams.Speed;
        public bool IsArchiveForward => ArchivePlayingParams.IsArchiveForward;

        /// <summary>
        /// Replaces the base query completely instead of extending it. Archive mode always sends
        /// resolution and fps, while the base sends them only for mobile or MJPEG requests. The
        /// bool isForward goes through string.Format, so it appears as True or False.
        /// </summary>
        protected override string CreateQuery(string requestType)
        {
            var userType = ServerParams.GetUserType();
            var result = string.Format("{0}/{1}?" +
                                                        "mode=archive&" +
                                                        "startTime={2}&" +
                                                        "speed={3}&" +
                                                        "channelid={4}&" +
                                                        "usertype={5}&" +
                                                        "resolutionX={6}&" +
                                                        "resolutionY={7}&" +
                                                        "fps={8}&" +
                                                        "isForward={9}", 
                                                        ServerParams.Url, requestType, 
                                                        ArchivePlayingParams.StartTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture), 
                                                        ArchivePlayingParams.GetSpeedAsString(), Id,
                                                        userType, FrameSize.Width, FrameSize.Height, Fps,
                                                        ArchivePlayingParams.IsArchiveForward);

            // Sound is requested only at Speed1 and only when the channel supports audio; every
            // other speed gets a video-only stream.
            if (ArchivePlayingParams.Speed == ArchiveSpeedValue.Speed1 && IsSoundSupport)
                result += "&sound=on&soundformat=g711u";
            return result;
        }
    }
}
