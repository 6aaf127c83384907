/*
 * Builds an AudioPlayerConfig for a stream. The config holds a SoundPacketAccumulator made from
 * the sample rate and bits per sample, a decoding strategy chosen by audio format, and the frame
 * info itself. AAC, G.711 A-law, G.726 and G.711 µ-law are handled; any other format throws
 * NotImplementedException.
 */
using System;
using Common.Sound;
using Common.Sound.G711A;
using Common.Sound.G711U;
using Common.Util;
using ALawDecodingStrategy = Common.Sound.G711A.ALawDecodingStrategy;

namespace Brirarel.Sound
{
    public class AndroidAudioPlayerConfigFactory : IAudioPlayerConfigFactory
    {
        public AudioPlayerConfig CreateConfig(AudioFrameInfo audioFrameInfo)
        {
            var accumulator = CreateSoundPacketAccumulator(audioFrameInfo);
            var decodingStrategy = CreateDecodingStrategy(audioFrameInfo);

            return new AudioPlayerConfig(accumulator, decodingStrategy, audioFrameInfo);
        }

        /// <summary>
        /// The AAC strategy creates and starts its own AacDecoder as soon as it is constructed.
        /// </summary>
        private BaseDecodingStrategy CreateDecodingStrategy(AudioFrameInfo audioFrameInfo)
        {
            var audioFormat = audioFrameInfo.AudioFormat;

            switch (audioFormat)
            {
                case AudioFormat.AAC:
                    return new AacDecodingStrategy(audioFrameInfo);
                case AudioFormat.G711A:
                    return new ALawDecodingStrategy();
                case AudioFormat.G726:
                    return new AndroidG726DecodingStrategy(audioFrameInfo);
                case AudioFormat.G711U:
                    return new MuLawDecodingStrategy();
                default:
                    break;
            }

            // Reached only through the default branch, since every handled case returns.
            throw new NotImplementedException(audioFormat.ToString());
        }

        private SoundPacketAccumulator CreateSoundPacketAccumulator(AudioFrameInfo audioFrameInfo)
        {
            var bitsPerSample = audioFrameInfo.BitsPerSample;

            return new SoundPacketAccumulator(audioFrameInfo.SamplesPerSec, bitsPerSample, 0);
        }
    }
}
