/*
 * Configuring the player creates the AudioTrack. The first play starts a worker thread that pulls
 * packets from SoundPacketAccumulator and writes them to the track, pausing through the base class
 * whenever no packet is ready. Stop and dispose set _terminated, and the worker ends at its next
 * loop check. The volume is kept in _volumeValue, applied to the current track at once and to each
 * newly created track. The worker and caller threads share _terminated and _audioPlayerThread,
 * which are both volatile.
 */
using System;
using System.Threading;
using Android.Media;
using Common.Sound;
using Common.Util;
using Manager;

namespace Brirarel.Sound
{
    /// <summary>
    /// Plays 16-bit PCM (mono, or interleaved stereo for a two-channel source) from
    /// SoundPacketAccumulator through an AudioTrack on a dedicated thread.
    /// </summary>
    public class AndroidAudioPlayer : AudioPlayer
    {
        /// <summary>
        /// Bounds of the gain passed to AudioTrack.SetStereoVolume.
        /// </summary>
        private const float MinVolumeValue = 0;
        private const float MaxVolumeValue = 1;

        /// <summary>
        /// Each worker compares itself with this field, so a replaced worker exits.
        /// </summary>
        private volatile Thread _audioPlayerThread;

        /// <summary>
        /// Starts true so that the first TryPlayInternal starts a worker.
        /// </summary>
        private volatile bool _terminated;

        /// <summary>
        /// Buffer size in bytes.
        /// </summary>
        private const int AudioTrackBufferSize = 4096;

        private float _volumeValue;
        private AudioTrack _audioTrack;

        public AndroidAudioPlayer()
        {
            _terminated = true;
            // A new player is silent until SetVolume is called.
            _volumeValue = MinVolumeValue;
        }

        protected override bool TryConfigureInternal()
        {
            try
            {
                // An out-of-range volume is reset to the minimum (silence) rather than clamped to
                // the nearest bound.
                if (_volumeValue < MinVolumeValue || _volumeValue > MaxVolumeValue)
                {
                    SetVolume(MinVolumeValue);
                }

                CreateAudiotrack();
                return true;
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "B4C01A37-0339-4912-9722-369EF799EB90", "Ошибка конфигурирования аудиоплейера");
                return false;
            }
        }

        protected override bool TryPlayInternal()
        {
            try
            {
                // Only one worker thread is started per stop/start cycle; later calls, and the worker's
                // own resume, only resume the track.
                if (_terminated && _audioPlayerThread != Thread.CurrentThread)
                {
                    _audioPlayerThread = new Thread(AudioPlayerThreadWorkFunc);
                    _terminated = false;
                    _audioPlayerThread.Start();
                }

                // Also runs when the worker resumes the track through StartAudioTrackIfNeeded.
                _audioTrack.Play();
                return true;
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "D7842884-4A35-4784-BA90-2D73AAF92C86", "Play");
                return false;
            }
        }

        protected override void StopInternal()
        {
            // The worker is not joined; it exits after its current iteration.
            _terminated = true;
            _audioTrack?.Stop();
        }

        protected override void PauseInternal()
        {
            // Pause leaves the worker running.
            _audioTrack?.Pause();
        }

        public override void SetVolume(float volume)
        {
            _volumeValue = volume;
            // The value is stored even when no track exists yet; CreateAudiotrack applies it
            // later.
            _audioTrack?.SetStereoVolume(volume, volume);
        }

        public override float GetVolume()
        {
            return _volumeValue;
        }

        protected override void DisposeInternal()
        {
            try
            {
                // The track is stopped, released and set to null, so later calls through ?. do
                // nothing.
                _terminated = true;
                if (_audioTrack != null)
                {
                    _audioTrack.Stop();
                    _audioTrack.Release();
                    _audioTrack = null;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "3FDC47E0-E329-4BE3-9958-097B6DE0F1AB", "Очистка ресурсов аудиоплейера");
            }
        }

        private void AudioPlayerThreadWorkFunc()
        {
            // A worker that a newer one replaced stops too, though a quick stop/play reset _terminated.
            while (!_terminated && _audioPlayerThread == Thread.CurrentThread)
            {
                try
                {
                    var soundFrameAvailable = SoundPacketAccumulator.TryGetSoundPacket(out var soundFrame);
                    if (soundFrameAvailable)
                    {
                        // After a packet is written, the loop tries the next one right away
                        // without pausing.
                        ProcessSoundFrame(soundFrame);
                        continue;
                    }

                    // With no packet ready, the player pauses; the next packet restarts it through
                    // StartAudioTrackIfNeeded.
                    base.Pause();
                }
                catch (Exception ex)
                {
                    // Errors are logged and the loop continues.
                    ApplicationManager.Log.LogError(ex, "5C6D7826-3FD8-4A3A-A0B0-3FF69ECDE752", "Обработка звукового кадра");
                }
            }
        }

        private void ProcessSoundFrame(global::Common.Helpers.RawFrame soundFrame)
        {
            try
            {
                WriteAudioData(soundFrame);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "6cd68fb9-ca49-4fac-a4d4-2fd1c0311657", "Проигрывание звука");
            }
        }

        private void StartAudioTrackIfNeeded()
        {
            if (!IsStarted)
            {
                base.Play();
            }
        }

        private void WriteAudioData(global::Common.Helpers.RawFrame audioData)
        {
            StartAudioTrackIfNeeded();

            // Write returns the number of bytes written, or a negative TrackStatus code; only the
            // three codes below are turned into exceptions.
            var result = _audioTrack.Write(audioData.Data.Buffer, audioData.Data.BeginOffset, audioData.Data.Length);

            switch (result)
            {
                case (int) TrackStatus.Error:
                    throw new Exception($"Audiotrack error");
                case (int) TrackStatus.ErrorBadValue:
                    throw new Exception($"Audiotrack error: bad value");
                case (int) TrackStatus.ErrorInvalidOperation:
                    throw new Exception($"Audiotrack error: invalid operation");
            }
        }

        /// <summary>
        /// The track is 16-bit PCM at the configured SampleRate, stereo for a two-channel source
        /// and mono otherwise, with a 4096-byte buffer.
        /// </summary>
        private void CreateAudiotrack()
        {
            // The track of an earlier configuration is released before it is replaced.
            _audioTrack?.Release();
            // Stream mode, so data is pushed in chunks by the worker instead of loaded once.
            _audioTrack = new AudioTrack(
                Stream.Music,
                SampleRate,
                AudioFrameInfo.Channels == 2 ? ChannelOut.Stereo : ChannelOut.Mono,
                Encoding.Pcm16bit,
                AudioTrackBufferSize,
                AudioTrackMode.Stream);

            _audioTrack.SetStereoVolume(_volumeValue, _volumeValue);
        }
    }
}
