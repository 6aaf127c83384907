/*
 * Plays AAC by routing frames through an AacDecoder. Each decoded chunk is put into the base
 * player's SoundPacketAccumulator, and the base player's worker thread writes it to the
 * AudioTrack. Configuring creates and starts the decoder before the base creates the track.
 * Playing restarts the decoder when a stop has cleared Started.
 */
using System;
using Common.Helpers;
using Common.Sound;
using Common.Util;
using Manager;

namespace Brirarel.Sound
{
    public class AndroidAacAudioPlayer : AndroidAudioPlayer
    {
        private AacDecoder _aacDecoder;

        /// <summary>
        /// Frames go to the decoder, not to the accumulator.
        /// </summary>
        public override void EnqueueAudioFrame(RawFrame audioFrame)
        {
            _aacDecoder.EnqueueAudioFrame(audioFrame);
        }

        protected override void StopInternal()
        {
            _aacDecoder.StopDecoder();
            base.StopInternal();
        }

        protected override bool TryPlayInternal()
        {
            try
            {
                // Start logs its own failures, so Started can remain false while base playback
                // still proceeds.
                if (!_aacDecoder.Started)
                {
                    _aacDecoder.Start();
                }

                return base.TryPlayInternal();
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "29F6208B-BC5F-4DE6-9AEC-0EB80DA2C515", "Play");
                return false;
            }
        }

        protected override bool TryConfigureInternal()
        {
            try
            {
                var aacDecoderInitInfo = new AacDecoderInitInfo(AudioFrameInfo.SamplesPerSec,
                    Android.Media.MediaCodecProfileType.Aacobjectlc, AudioFrameInfo.Channels);

                _aacDecoder = new AacDecoder(aacDecoderInitInfo);
                _aacDecoder.AudioFrameDecoded += AacDecoderOnAudioFrameDecoded;
                _aacDecoder.Start();

                // The decoder is already running when the base creates the AudioTrack.
                return base.TryConfigureInternal();
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "C01FE4EA-2389-45E7-B72D-B39E9D067FB4", "Ошибка конфигурирования аудиоплейера");
                return false;
            }
        }

        protected override void DisposeInternal()
        {
            _aacDecoder.StopDecoder();
            _aacDecoder.AudioFrameDecoded -= AacDecoderOnAudioFrameDecoded;
            base.DisposeInternal();
        }

        /// <summary>
        /// Runs on the decoder thread. It wraps the decoded bytes with the "audio, aac" label and
        /// current timestamps before handing them to the accumulator.
        /// </summary>
        private void AacDecoderOnAudioFrameDecoded(byte[] bytes)
        {
            var frame = new RawFrame(new ByteDataChunk(bytes), "audio, aac", DateTime.Now, DateTime.Now);
            SoundPacketAccumulator.PutAudioFrame(frame);
        }
    }
}
