using Brirarel.Sound;
using Common.Helpers;

namespace Common.Sound
{
    /// <summary>
    /// Feeds audio frames to the one player. The player is configured for the first frame and again
    /// whenever the format changes or after StopPlayer, and started once it is configured.
    /// </summary>
    public class AudioPlayerKeeper
    {
        private readonly AudioPlayer _player;
        private readonly IAudioPlayerConfigFactory _configFactory;
        private readonly object _lockObj = new object();
        private AudioFrameInfo _currentFrameInfo;

        public AudioPlayerKeeper(AudioPlayer player, IAudioPlayerConfigFactory configFactory)
        {
            _player = player;
            _configFactory = configFactory;
        }

        public void EnqueueAudioFrame(RawFrame audioFrame, AudioFrameInfo audioFrameInfo)
        {
            lock (_lockObj)
            {
                if (!audioFrameInfo.IsSameFormat(_currentFrameInfo))
                {
                    _player.Stop();
                    if (!_player.TryConfigure(_configFactory.CreateConfig(audioFrameInfo)))
                    {
                        return;
                    }

                    _currentFrameInfo = audioFrameInfo;
                    _player.Play();
                }

                _player.EnqueueAudioFrame(audioFrame);
            }
        }

        public void StopPlayer()
        {
            lock (_lockObj)
            {
                _player.Stop();
                _currentFrameInfo = null;
            }
        }
    }
}
