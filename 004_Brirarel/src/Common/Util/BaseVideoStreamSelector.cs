/*
 * Picks which of a camera's video streams to play: main, alternate, or the SubForTied stream,
 * which GetStreamFormat reports as JPEG. Choose runs the decision and stores it in
 * _selectedStream, and GetSelectedStream and GetSelectedStreamFormat read that field, so both
 * reflect only the last Choose call. The subclass supplies IsH264CodecContains; when it returns
 * false, every choice falls back to SubForTied.
 */
using Common.Helpers;
namespace Common.Util
{
    public abstract class BaseVideoStreamSelector
    {
        private readonly VideoStreamFormat _mainStreamType;
        private readonly VideoStreamFormat _altStreamType;
        /// <summary>
        /// Holds the last result of Choose; until Choose runs, it keeps the enum's default value.
        /// </summary>
        private StreamType _selectedStream;

        protected BaseVideoStreamSelector(VideoStreamFormat mainStreamType, VideoStreamFormat altStreamType)
        {
            _mainStreamType = mainStreamType;
            _altStreamType = altStreamType;
        }

        public abstract bool IsH264CodecContains();

        public virtual StreamType Choose(bool possibleToDecodeMainStream = true, bool possibleToDecodeAltStream = true)
        {
            _selectedStream = ChooseStream(possibleToDecodeMainStream, possibleToDecodeAltStream);
            return _selectedStream;
        }

        public StreamType GetSelectedStream()
        {
            return _selectedStream;
        }

        /// <summary>
        /// True only when at least one of the two streams is H264 and the H264 codec check passes;
        /// the current selection plays no part.
        /// </summary>
        public bool CanSwithVideoStream()
        {
            return (_mainStreamType == VideoStreamFormat.H264 || _altStreamType == VideoStreamFormat.H264) &&
                   IsH264CodecContains();
        }

        public VideoStreamFormat GetSelectedStreamFormat()
        {
            switch (_selectedStream)
            {
                case StreamType.Main:
                    return _mainStreamType;
                case StreamType.Alt:
                    return _altStreamType;
                case StreamType.SubForTied:
                    return VideoStreamFormat.JPEG;
                default:
                    return VideoStreamFormat.Unknown;
            }
        }

        public VideoStreamFormat GetStreamFormat(StreamType streamType)
        {
            switch (streamType)
            {
                case StreamType.Main:
                    return _mainStreamType;
                case StreamType.Alt:
                    return _altStreamType;
                case StreamType.SubForTied:
                    return VideoStreamFormat.JPEG;
                default:
                    return VideoStreamFormat.Unknown;
            }
        }

        /// <summary>
        /// Preference order is main, then alternate, then SubForTied. Example: main is H264 but the
        /// caller passes false for decoding it, and alt is H264 and decodable, so the result is
        /// Alt; if alt were not H264, the result would be SubForTied.
        /// </summary>
        private StreamType ChooseStream(bool possibleToDecodeMainStream = true, bool possibleToDecodeAltStream = true)
        {
            if (!IsH264CodecContains())
                return StreamType.SubForTied;

            if (possibleToDecodeMainStream)
                if (_mainStreamType == VideoStreamFormat.H264)
                    return StreamType.Main;

            if (possibleToDecodeAltStream)
                if (_altStreamType != VideoStreamFormat.H264)
                    //Если альтернативный поток передается не в H264, мы не однозначно можем выбрать его
                    return StreamType.SubForTied;
                else
                    return StreamType.Alt;

            return StreamType.SubForTied;
        }
    }
}
