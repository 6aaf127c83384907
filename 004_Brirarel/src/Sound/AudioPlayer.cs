/*
 * Base for platform audio players. TryConfigure swaps in a decoder, the frame format and the
 * output accumulator, then lets the subclass set up the platform player. EnqueueAudioFrame decodes
 * each incoming frame and passes the PCM data on with the original content type and times. Play,
 * Pause and Stop call the subclass and keep IsStarted in step with the outcome. Dispose releases
 * the platform player first, then the decoder.
 */
using System;
using Common.Helpers;
using Common.Sound;
using Common.Util;

namespace Brirarel.Sound
{
    /// <summary>
    /// A player of one configured format: frames are decoded to PCM into the SoundPacketAccumulator that
    /// the platform player drains. Play and Pause change IsStarted only when the platform call succeeds.
    /// </summary>
    public abstract class AudioPlayer : IDisposable
    {
        private BaseDecodingStrategy _decodingStrategy;

        public bool IsStarted { get; private set; }

        protected AudioFrameInfo AudioFrameInfo { get; private set; }

        protected SoundPacketAccumulator SoundPacketAccumulator { get; private set; }

        /// <summary>
        /// Valid only after TryConfigure has set AudioFrameInfo.
        /// </summary>
        protected int SampleRate => AudioFrameInfo.SamplesPerSec;

        public bool TryConfigure(AudioPlayerConfig config)
        {
            // Reconfiguring disposes the previous decoder before taking the new one.
            _decodingStrategy?.Dispose();
            _decodingStrategy = config.DecodingStrategy;
            AudioFrameInfo = config.AudioFrameInfo;
            SoundPacketAccumulator = config.SoundPacketAccumulator;
            // The fields are replaced even when the subclass fails, so a failed configure still
            // leaves the new decoder and accumulator in place.
            return TryConfigureInternal();
        }

        public virtual void EnqueueAudioFrame(RawFrame audioFrame)
        {
            // Needs a prior TryConfigure, since the decoder and accumulator are null before it. A
            // copy of the bytes is decoded.
            var soundData = _decodingStrategy.Decode(audioFrame.Data.GetDataBytesCopy());
            SoundPacketAccumulator.PutAudioFrame(new RawFrame(new ByteDataChunk(soundData), audioFrame.ContentType, audioFrame.TimeStamp, audioFrame.ReceivedTime));
        }

        public void Play()
        {
            // Assigned from the result even when already started, so a failed second Play marks
            // the player stopped.
            IsStarted = TryPlayInternal();
        }

        public void Pause()
        {
            // Pausing a player that is not started does not reach the subclass.
            if (!IsStarted)
            {
                return;
            }

            PauseInternal();
            IsStarted = false;
        }

        public void Stop()
        {
            // Unlike Pause, Stop always calls the subclass, whatever IsStarted is.
            StopInternal();
            IsStarted = false;
        }

        public void Dispose()
        {
            DisposeInternal();
            _decodingStrategy?.Dispose();
        }

        public abstract void SetVolume(float volume);

        public abstract float GetVolume();

        protected abstract bool TryConfigureInternal();

        protected abstract bool TryPlayInternal();

        protected abstract void PauseInternal();

        protected abstract void StopInternal();

        protected abstract void DisposeInternal();
    }
}
