/*
 * Immutable flag saying whether the channel's stream may carry sound.
 */
namespace Common.Helpers
{
    public class AudioPlayingParams
    {
        public bool IsSoundSupport { get; }

        public AudioPlayingParams(bool isSoundSupport)
        {
            IsSoundSupport = isSoundSupport;
        }
    }
}
