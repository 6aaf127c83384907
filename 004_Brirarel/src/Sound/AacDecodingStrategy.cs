using System;
using System.Linq;
using Android.Media;
using Common.Helpers;
using Common.Sound;
using Common.Util;
using Manager;

namespace Brirarel.Sound
{
    /// <summary>
    /// Turns the asynchronous AacDecoder into a blocking decode: each call queues one frame and
    /// waits a while for decoded output.
    /// </summary>
    public class AacDecodingStrategy : BaseDecodingStrategy
    {
        private const int DecodedDataTimeoutMs = 1000;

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
        /// Writes all output decoded since the last call, waiting up to a second for some; with none
        /// the call writes nothing. Output is taken and the event reset under one lock, so an output
        /// that arrives meanwhile is kept for the next call.
        /// </summary>
        protected override void DecodeTo(byte[] data, System.IO.Stream outputStream)
        {
            _decoder.EnqueueAudioFrame(new RawFrame(new ByteDataChunk(data), "audio, aac", DateTime.Now, DateTime.Now));
            try
            {
                if (!_manualResetEvent.WaitOne(DecodedDataTimeoutMs))
                    return;
                lock (_manualResetEvent)
                {
                    outputStream.Write(_decodedData, 0, _decodedData.Length);
                    _decodedData = null;
                    _manualResetEvent.Reset();
                }
            }
            catch (ObjectDisposedException ex)
            {
                ApplicationManager.Log.LogError(ex, "01C99750-2463-4085-BFFE-47CD548CB333");
            }
        }

        /// <summary>
        /// A null result is ignored; other output is added to what the next DecodeTo call writes.
        /// </summary>
        private void AacDecoderOnAudioFrameDecoded(byte[] decodedData)
        {
            try
            {
                if (decodedData == null)
                {
                    return;
                }

                lock (_manualResetEvent)
                {
                    _decodedData = _decodedData == null ? decodedData : _decodedData.Concat(decodedData).ToArray();
                    _manualResetEvent.Set();
                }
            }
            catch (ObjectDisposedException ex)
            {
                ApplicationManager.Log.LogError(ex, "01C99750-2463-4085-BFFE-47CD548CB333");
            }
        }
    }
}
