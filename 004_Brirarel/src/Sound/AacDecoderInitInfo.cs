/*
 * Carries the sample rate, AAC profile and channel count that AacDecoder turns into its
 * MediaFormat and two-byte codec-specific data.
 */
using Android.Media;

namespace Brirarel.Sound
{
    public class AacDecoderInitInfo
    {
        public int SampleRate { get; set; }
        public MediaCodecProfileType AacProfile { get; set; }
        public int NumberOfChannels { get; set; }

        public AacDecoderInitInfo(int sampleRate, MediaCodecProfileType aacProfile, int numberOfChannels)
        {
            SampleRate = sampleRate;
            AacProfile = aacProfile;
            NumberOfChannels = numberOfChannels;
        }
    }
}
