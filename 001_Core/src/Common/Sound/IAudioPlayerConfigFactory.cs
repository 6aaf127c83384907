/*
 * Builds an audio player configuration from the info that describes received audio frames.
 */
using Common.Util;

namespace Common.Sound
{
    public interface IAudioPlayerConfigFactory
    {
        AudioPlayerConfig CreateConfig(AudioFrameInfo audioFrameInfo);
    }
}
