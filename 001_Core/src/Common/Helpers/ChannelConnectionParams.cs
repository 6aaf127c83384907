/*
 * Combines server, channel, video and audio settings into one object and turns them into a
 * live-stream request URL. GetRequestType picks the path segment from the stream type and format.
 * GetQueryString passes that segment to the virtual CreateQuery, which ArchiveConnectionParams
 * overrides for archive playback.
 */
namespace Common.Helpers
{
    public class ChannelConnectionParams
    {
        internal const string StreamTypeMobile = "mobile";
        internal const string StreamTypeRaw = "video";
        internal const string StreamTypeHls = "hls";
        public readonly ServerConnectionParams ServerParams;
        public readonly ChannePlayingParams ChannelParams;
        public readonly VideoPlayingParams VideoParams;
        public readonly AudioPlayingParams AudioParams;

        public System.Guid Id => ChannelParams.ChannelId;
        public VideoModeTypes VideoMode => ChannelParams.VideoMode;

        public string Name { get; set; }
        
        public int Fps => VideoParams.Fps;
        public RotationMode Rotation => VideoParams.Rotation;
        public CustomSize FrameSize => VideoParams.FrameSize;
        public VideoStreamFormat VideoFormat => VideoParams.VideoFormat;
        public StreamType VideoStreamType => VideoParams.VideoStreamType;

        public bool IsSoundSupport => AudioParams.IsSoundSupport;

        public ChannelConnectionParams(ChannePlayingParams channelParams, ServerConnectionParams serverParams, VideoPlayingParams videoParams, AudioPlayingParams audioParams)
        {
            ServerParams = serverParams;
            ChannelParams = channelParams;
            AudioParams = audioParams;
            VideoParams = videoParams;
        }

        public string GetQueryString(string requestType)
        {
            return CreateQuery(requestType);
        }

        /// <summary>
        /// The mobile stream type is checked before the format, so a mobile stream in HLS format
        /// still yields mobile; anything neither mobile nor HLS falls back to video.
        /// </summary>
        public string GetRequestType()
        {
            if (VideoParams.VideoStreamType == StreamType.Mobile)
            {
                return StreamTypeMobile;
            }
            if (VideoParams.VideoFormat == VideoStreamFormat.HLS)
            {
                return StreamTypeHls;
            }
            return StreamTypeRaw;
        }

        protected virtual string CreateQuery(string requestType)
        {
            var userType = ServerParams.GetUserType();
            var result = $"{ServerParams.Url}/{requestType}?channelid={Id}&usertype={userType}&streamtype={VideoStreamType}";
            var isSoundSupport = IsSoundSupport;
            // Fullscreen means the full-screen real-time or PTZ mode; it drives both the
            // fullscreen flag sent to the server and whether sound is requested.
            var isFullscreen = (VideoMode == VideoModeTypes.FullScreenRT || VideoMode == VideoModeTypes.Ptz);
            
            // Size, fps and fullscreen are sent only for mobile requests or MJPEG streams; other
            // formats get just the channel, user type and stream type.
            if (requestType == StreamTypeMobile || VideoFormat == VideoStreamFormat.MJPEG)
                result = $"{result}&resolutionX={VideoParams.FrameSize.Width}&resolutionY={VideoParams.FrameSize.Height}&fps={VideoParams.Fps}&fullscreen={(isFullscreen ? "on" : "off")}";

            if (isSoundSupport && isFullscreen)
                result = $"{result}&sound=on&soundformat=g711u";

            return result;
        }
    }
}
