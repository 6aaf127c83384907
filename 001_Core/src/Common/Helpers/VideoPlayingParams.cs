/*
 * Immutable video settings for a stream, with the frame size normalised to landscape at
 * construction; CustomSize is the plain width and height pair it uses.
 */
namespace Common.Helpers
{
    public class VideoPlayingParams
    {
        public int Fps { get; }
        public CustomSize FrameSize { get; }
        public RotationMode Rotation { get; }
        public StreamType VideoStreamType { get; }
        public VideoStreamFormat VideoFormat { get; }

        public VideoPlayingParams(StreamType streamType, VideoStreamFormat videoFormat, CustomSize frameSize, int fps, RotationMode rotation)
        {
            VideoStreamType = streamType;
            VideoFormat = videoFormat;
            FrameSize = CorrectFrameSize(frameSize);
            Rotation = rotation;
            Fps = fps;
        }

        /// <summary>
        /// Swaps the sides when height exceeds width, so 720x1280 becomes 1280x720; square or
        /// already wide sizes are copied unchanged into a new CustomSize.
        /// </summary>
        private CustomSize CorrectFrameSize(CustomSize frameSize)
        {
            var frameHeight = frameSize.Height;
            var frameWidth = frameSize.Width;
            if (frameHeight > frameWidth)
            {
                frameWidth = frameSize.Height;
                frameHeight = frameSize.Width;
            }

            return new CustomSize(frameWidth, frameHeight);
        }
    }

    public class CustomSize
    {
        public readonly int Width;
        public readonly int Height;

        public CustomSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
