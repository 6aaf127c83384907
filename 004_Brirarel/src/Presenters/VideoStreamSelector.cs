using System.Collections.Generic;
using Common.Helpers;

namespace Brirarel.Presenters
{
    /// <summary>
    /// Picks the stream for a requested quality: Primary is the camera's main stream, Secondary its
    /// alternative one, Jpeg the MJPEG stream. A stream whose format is not supported or not among the
    /// available formats (null: all are) gives way to the next lower quality when that is allowed.
    /// </summary>
    public class VideoStreamSelector
    {
        private readonly VideoStreamFormat _mainStreamFormat;
        private readonly VideoStreamFormat _alternativeStreamFormat;
        private readonly HashSet<VideoStreamFormat> _availableFormats;
        private readonly bool _isLowerQualityAllowed;

        public VideoStreamSelector(VideoStreamFormat mainStreamFormat, VideoStreamFormat alternativeStreamFormat, HashSet<VideoStreamFormat> availableFormats, bool isLowerQualityAllowed)
        {
            _mainStreamFormat = mainStreamFormat;
            _alternativeStreamFormat = alternativeStreamFormat;
            _availableFormats = availableFormats;
            _isLowerQualityAllowed = isLowerQualityAllowed;
        }

        public (StreamType Type, VideoStreamFormat Format) SelectStreamForStreamType(StreamType streamType)
        {
            if (streamType == StreamType.Primary && (IsAvailable(_mainStreamFormat) || !_isLowerQualityAllowed))
            {
                return (StreamType.Primary, _mainStreamFormat);
            }

            if (streamType != StreamType.Jpeg && (IsAvailable(_alternativeStreamFormat) || !_isLowerQualityAllowed))
            {
                return (StreamType.Secondary, _alternativeStreamFormat);
            }

            return (StreamType.Jpeg, VideoStreamFormat.Mjpeg);
        }

        private bool IsAvailable(VideoStreamFormat format)
        {
            return format != VideoStreamFormat.NotSuported && (_availableFormats == null || _availableFormats.Contains(format));
        }
    }
}
