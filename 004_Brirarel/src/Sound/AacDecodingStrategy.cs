using System;
using Android.Media;
using Common.Helpers;
using Common.Sound;
using Common.Util;
using Manager;

namespace Brirarel.Sound
{
    /// <summary>
    /// Turns the asynchronous AacDecoder into a blocking decode: each call queues one frame and
    /// waits for the next decoded output.
    /// </summary>
    public class AacDecodingStrategy : BaseDecodingStrategy
    {
        private readonly AacDecoder _decoder;
        private readonly System.Threading.ManualResetEvent _manualResetEvent;

        private byte[] _decodedData;

        public AacDecodingStrategy(AudioFrameInfo audioFrameInfo)
        {
            _manualResetEvent = new System.Threading.ManualResetEvent(false);

            var aacDecoderInitInfo = new AacDecoderInitInfo(
                audioFrameInfo.SamplesPerSec,
                MediaCodecProfileType.Aacobjectlc,
                audioFrameInfo.Channels);

            _decoder = new AacDecoder(aacDecoderInitInfo);
            _decoder.AudioFrameDecoded += AacDecoderOnAudioFrameDecoded;
            _decoder.Start();
        }

        public override void Dispose()
        {
            _decoder.StopDecoder();
            _manualResetEvent.Dispose();
        }

        /// <summary>
        /// Pairs one input frame with one decoded output. If the decoder gives no output, WaitOne
        /// blocks forever. The event is reset after writing, so an output that arrives between
        /// Write and Reset is lost.
        /// </summary>
        protected override void DecodeTo(byte[] data, System.IO.Stream outputStream)
        {
            _decoder.EnqueueAudioFrame(new RawFrame(new ByteDataChunk(data), "audio, aac", DateTime.Now, DateTime.Now));
            try
            {
                _manualResetEvent.WaitOne();
                outputStream.Write(_decodedData, 0, _decodedData.Length);
                _manualResetEvent.Reset();
            }
            catch (ObjectDisposedException ex)
            {
                ApplicationManager.Log.LogError(ex, "01C99750-2463-4085-BFFE-47CD548CB333");
            }
        }

        /// <summary>
        /// A null result is ignored, so the waiting DecodeTo call keeps blocking.
        /// </summary>
        private void AacDecoderOnAudioFrameDecoded(byte[] decodedData)
        {
            try
            {
                if (decodedData == null)
                {
                    return;
                }

                _decodedData = decodedData;
                _manualResetEvent.Set();
            }
            catch (ObjectDisposedException ex)
            {
                ApplicationManager.Log.LogError(ex, "01C99750-2463-4085-BFFE-47CD548CB333");
            }
        }
    }
}
