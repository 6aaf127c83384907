/*
 * Groups what the audio player needs for one format: the packet accumulator, the decoding strategy
 * and the AudioFrameInfo they were created for. All three are set once in the constructor.
 */
using Brirarel.Sound;

namespace Common.Sound
{
    public class AudioPlayerConfig
    {
        public AudioPlayerConfig(SoundPacketAccumulator soundPacketAccumulator, BaseDecodingStrategy decodingStrategy, AudioFrameInfo audioFrameInfo)
        {
            SoundPacketAccumulator = soundPacketAccumulator;
            DecodingStrategy = decodingStrategy;
            AudioFrameInfo = audioFrameInfo;
        }

        public SoundPacketAccumulator SoundPacketAccumulator { get; }
        public BaseDecodingStrategy DecodingStrategy { get; }
        public AudioFrameInfo AudioFrameInfo { get; }
    }
}
