/*
 * Wraps an Android MediaCodec H.264 ("video/avc") decoder that renders straight onto a Surface.
 * The constructor reads the frame size from the MediaFormat, configures and starts the codec, and
 * caches its input buffers. Decoding runs a loop on the caller's thread. Each pass pulls one NAL
 * unit from the INalUnitDataProvider into a free input buffer. It then polls for a decoded buffer,
 * renders it and raises FrameDrawn. The loop keeps going while the StreamActiveStatus object
 * passed in stays active. Stop clears that shared flag; when it is asked to release, the codec is
 * stopped and released once the loop returns.
 */
using Android.Media;
using Android.Runtime;
using Common.Helpers;
using Common.Util;
using Core.Helpers.Util;
using Manager;
using System;
using System.Threading;

namespace Brirarel.Util.H264
{
    public class H264Decoder
    {
        /// <summary>
        /// Timeout in microseconds for DequeueInputBuffer, so each wait for a free input slot lasts
        /// at most 1 ms.
        /// </summary>
        private const long DequeueBufferTimeoutUs = 1000L;
        private readonly MediaCodec.BufferInfo _bufferInfo;
        private readonly MediaCodec _codec;
        private readonly INalUnitDataProvider _dataSource;
        private readonly DecoderStatictics _decoderStatictics;
        /// <summary>
        /// A single instance is updated and handed to every FrameDrawn handler, so handlers receive
        /// the same object each time.
        /// </summary>
        private readonly OutputFrameInfo _frameInfo;
        private readonly Java.Nio.ByteBuffer[] _inputBuffers;
        /// <summary>
        /// Starts inactive so the first Decoding call passes its guard. Decoding replaces it with
        /// the caller's object.
        /// </summary>
        private StreamActiveStatus _streamActiveStatus = new StreamActiveStatus{StreamActive = false};

        /// <summary>
        /// Written by Stop and read by the decoding thread after its loop ends; volatile so that
        /// thread sees the write.
        /// </summary>
        private volatile bool _releaseResources;

        public event Action<OutputFrameInfo> FrameDrawn;
        /// <summary>
        /// Taken from each NAL unit pulled for input and copied into the frame info when a frame is
        /// drawn.
        /// </summary>
        public Guid ReceiverId { get; set; }

        public H264Decoder(MediaFormat mediaFormat, Android.Views.Surface surface, INalUnitDataProvider dataSource)
        {
            _bufferInfo = new MediaCodec.BufferInfo();
            _decoderStatictics = new DecoderStatictics();
            _frameInfo = new OutputFrameInfo(VideoStreamFormat.H264);

            var frameHeight = mediaFormat.GetInteger(MediaFormat.KeyHeight);
            var frameWidth = mediaFormat.GetInteger(MediaFormat.KeyWidth);
            // The cast avoids integer division: 1920 / 1080 gives 1.777… rather than 1.
            _frameInfo.SetWidthOnHeightRatio((((double)frameWidth) / frameHeight));
            _frameInfo.SetFrameSize(frameWidth, frameHeight);

            _dataSource = dataSource;
            _codec = MediaCodec.CreateDecoderByType("video/avc");
            StartMediaCodec(mediaFormat, surface);

            // Fetched after Start. The indexes returned by DequeueInputBuffer index into this
            // array.
            _inputBuffers = _codec.GetInputBuffers();
        }

        public void Decoding(StreamActiveStatus streamActiveStatus)
        {
            // A second call while a loop is already running returns at once, so only one loop
            // drives the codec.
            if (_streamActiveStatus.StreamActive)
                return;

            // A decoder stopped for release before its worker started it is released, not started.
            if (_releaseResources)
            {
                ReleaseResources();
                return;
            }

            // Keeping the caller's object means the flag StopDecoding clears is the same one the
            // loop checks.
            _streamActiveStatus = streamActiveStatus;

            while (_streamActiveStatus.StreamActive)
            {
                ProcessInputInformation();
                ProcessOutputInformation();
            }

            // After Stop(false) the codec stays configured, and a later Decoding call with a new
            // active status resumes the loop.
            if (_releaseResources) 
                ReleaseResources();
        }

        public void Stop(bool releaseResources)
        {
            // The release request is recorded before the active flag is cleared, so the loop
            // always sees it once it exits.
            _releaseResources = releaseResources;

            StopDecoding();
        }

        public string GetDecodeStatistics()
        {
            var inputStatistics = _decoderStatictics.GetInputStatistics();
            var outputStatistics = _decoderStatictics.GetOutputStatistics();
            return (inputStatistics + outputStatistics);
        }

        private void StopDecoding()
        {
            // The NAL queue and statistics are cleared as well, so a resumed loop neither decodes
            // leftover units nor reports old rates.
            _streamActiveStatus.StreamActive = false;
            _dataSource.ClearNalUnitQueue();
            _decoderStatictics.ResetStatistics();
        }

        /// <summary>
        /// Stop and Release each have their own try, so a failing Stop still lets Release run.
        /// Errors are logged, not thrown.
        /// </summary>
        private void ReleaseResources()
        {
            try
            {
                _codec?.Stop();
            }
            catch (Exception exception)
            {
                ApplicationManager.Log?.LogError(exception, "F149ED33-B2D6-4C5F-8A80-02EA1D82074F",
                    "Error while trying to stop codec");
            }

            try
            {
                _codec?.Release();
            }
            catch (Exception exception)
            {
                ApplicationManager.Log?.LogError(exception,
                    "AC798DCE-83B3-495C-9477-E5CF5C55CEB0", "Error while trying to release codec");
            }
        }

        private void StartMediaCodec(MediaFormat mediaFormat, Android.Views.Surface surface)
        {
            try
            {
                _codec.Configure(mediaFormat, surface, null, MediaCodecConfigFlags.None);
                _codec.Start();
            }
            catch (Exception exception)
            {
                // The codec error is turned into H264DecoderException with only its message kept;
                // H264DecoderHelper catches this type to treat creation as failed.
                throw new H264DecoderException($"Decoder initialization failed: {exception.Message}");
            }
        }

        private void ProcessInputInformation()
        {
            // -1 means no slot was obtained. It stays -1 when the stream is inactive or the
            // dequeue throws, and then nothing is queued.
            var inputBufferIndex = -1;
            try
            {
                if (_streamActiveStatus.StreamActive)
                    inputBufferIndex = _codec.DequeueInputBuffer(DequeueBufferTimeoutUs);
            }
            catch (Exception exception)
            {
                ApplicationManager.Log.LogError(exception, "755d20f7-e21a-431d-91ff-fd0a1304a4cc", "Извлечение входного буфера кодека ");
            }

            if(inputBufferIndex >= 0)
                PutDataInInputBuffer(inputBufferIndex);
        }

        private void PutDataInInputBuffer(int inputBufferIndex)
        {
            // ReceiverId is taken even from a null unit, before the null check.
            H264NalUnit nalUnit = _dataSource.GetNalUnit();
            ReceiverId = nalUnit.ReceiverId;
            if (nalUnit.IsNull || !_streamActiveStatus.StreamActive)
            {
                // The dequeued slot goes back empty, so pauses in the stream use up no input buffers.
                EnqueueInputBufferInCodecQueue(inputBufferIndex, new ByteDataChunk());
                return;
            }
            EnqueueInputBufferInCodecQueue(inputBufferIndex, nalUnit.DataChank);
            // The frame info carries the timestamp of the most recently queued unit.
            _frameInfo.SetFrameTimeStamp(nalUnit.TimeStamp);
            _decoderStatictics.AddInputStatictics();
        }

        private void EnqueueInputBufferInCodecQueue(int inputBufferIndex, ByteDataChunk dataChank)
        {
            try
            {
                var currentInputBuffer = _inputBuffers[inputBufferIndex];
                // Clear resets position and limit, so Put writes from index 0. That matches the
                // offset 0 given to QueueInputBuffer; presentation time and flags are both 0.
                currentInputBuffer.Clear();
                currentInputBuffer.Put(dataChank.Buffer, dataChank.BeginOffset, dataChank.Length);
                _codec.QueueInputBuffer(inputBufferIndex, 0, dataChank.Length, 0, 0);
            }
            catch (Exception exception)
            {
                ApplicationManager.Log.LogError(exception, "fcf3a5e0-f554-4605-bd58-c81090f9e9af", "Помещение входного буфера в очередь кодека " );
            }
        }


        private void ProcessOutputInformation()
        {
            if(!_streamActiveStatus.StreamActive)
                return;
            var outputBufferIndex = GetOutputSatus();
            // The format-changed and buffers-changed codes return without rendering. A try-again
            // code waits 5 ms, because the output poll does not block. Every other value is
            // treated as a buffer index to render.
            switch (outputBufferIndex)
            {
                case (int)MediaCodecInfoState.OutputFormatChanged:
                case (int)MediaCodecInfoState.OutputBuffersChanged:
                    return;
                case (int)MediaCodecInfoState.TryAgainLater:
                    Thread.Sleep(5);
                    return;
                default:
                    FrameRendered(outputBufferIndex);
                    return;
            }
        }

        private int GetOutputSatus()
        {
            var outputBufferIndex = -1;
            try
            {
                if(_streamActiveStatus.StreamActive)
                    outputBufferIndex = _codec.DequeueOutputBuffer(_bufferInfo, 0);
            }
            catch (Exception exception)
            {
                ApplicationManager.Log.LogError(exception, "d0d317b0-e8cc-44d9-8dd1-5bdf78d63bd6", "Извлечние выходного буфера кодека");
            }
            return outputBufferIndex;
        }

    
        private void FrameRendered(int outputBufferIndex)
        {
            _decoderStatictics.AddOutputStatictics();
            // Passing true renders the buffer to the Surface given in Configure before the buffer
            // goes back to the codec.
            _codec.ReleaseOutputBuffer(outputBufferIndex, true);
            RaiseFrameDrawnEvent();
        }

        private void RaiseFrameDrawnEvent()
        {
            var frameInfo = GetOutputFrameInfo();
            FrameDrawn?.Invoke(frameInfo);
        }

        private OutputFrameInfo GetOutputFrameInfo()
        {
            double avgFramesRenderingInterval;
            // The rendering interval is updated only while the output statistics are actual;
            // otherwise the previous value remains in the frame info.
            if (_decoderStatictics.TryGetAvgFramesRenderingInterval(out avgFramesRenderingInterval))
            {
                _frameInfo.SetAvgFramesRenderingInterval(avgFramesRenderingInterval);
            }

            _frameInfo.ReceiverId = ReceiverId;
            return _frameInfo;
        }


    }
}
