/*
 * Holds received frames between the network and the renderer in two queues. With a positive buffer
 * length, Add fills an intake queue, and a background loop moves frames into the rendering queue.
 * The loop paces itself from the average frame interval and from how long each frame waited. With
 * length zero, Add writes straight to the rendering queue and no loop starts. For H.264,
 * DequeueFrame can flush a backlog, after which the paced path holds frames back until the next
 * I-frame; _lockObj guards that flush and the flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Helpers;
using Common.Util;

namespace Core.Helpers.Util
{
    public class FrameBuffer
    {
        /// <summary>
        /// Content-type substring that marks an H.264 I-frame; it is matched with Contains.
        /// </summary>
        private readonly string _iFrameType = "video, h264, i-frame";
        private readonly DataQueue<RawFrame> _frameQueue;
        private readonly DataQueue<RawFrame> _framesForRendering;
        private readonly FrameBufferStat _stat = new FrameBufferStat();
        private readonly double _bufferLengthMs;
        private readonly VideoStreamFormat _streamFormat;
        private volatile bool _waitIframe;
        private readonly bool _disableBuffering;
        private readonly object _lockObj = new object();
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Base pacing interval in milliseconds, since it feeds Task.Delay; UpdateStatistics
        /// replaces it once an average exists.
        /// </summary>
        private int _avgFrameInterval = 30;
        private readonly Guid _receiverId;
        private readonly Guid _cameraId;

        public event Action<Exception> ErrorOccurred;

        public FrameBuffer(int bufferLengthMs, VideoStreamFormat videoFormat, Guid receiverId, Guid cameraId)
        {
            if (bufferLengthMs < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(bufferLengthMs));
            }

            _disableBuffering = bufferLengthMs == 0;
            _bufferLengthMs = bufferLengthMs;
            _streamFormat = videoFormat;

            _receiverId = receiverId;
            _cameraId = cameraId;
            // The intake queue gets a third of the buffer length in ms, with a floor of 100: 600
            // ms gives 200, 150 ms gives 100. It gets 0 when buffering is disabled. The rendering
            // queue gets 1 for MJPEG and 1000 otherwise.
            var frameCount = Math.Max((int)(_bufferLengthMs / 3), 100);
            _frameQueue = new DataQueue<RawFrame>(_disableBuffering ? 0 : frameCount);
            _framesForRendering = new DataQueue<RawFrame>(videoFormat == VideoStreamFormat.MJPEG ? 1 : 1000);

            if (!_disableBuffering)
            {
                Start();
            }
        }

        public void Add(RawFrame rawFrame)
        {
            // H264Frame splits the data into NAL units when built. Other formats pass the caller's
            // own object, so ReceiverId and CameraId are set on it.
            var frame = _streamFormat == VideoStreamFormat.H264
                            ? new H264Frame(rawFrame.Data, rawFrame.ContentType, rawFrame.TimeStamp, rawFrame.ReceivedTime)
                            : rawFrame;

            frame.ReceiverId = _receiverId;
            frame.CameraId = _cameraId;

            if (_disableBuffering)
            {
                _framesForRendering.Enqueue(frame);
                return;
            }

            _frameQueue.Enqueue(frame);
        }

        public RawFrame DequeueFrame(int timeOutMs)
        {
            var frame = _framesForRendering.Dequeue(timeOutMs);
            if (_streamFormat == VideoStreamFormat.H264)
            {
                lock (_lockObj)
                {
                    //Чистим просроченные кадры и ждем I-Frame
                    if (frame != null && _framesForRendering.Count > 100 && frame.ContentType.Contains(_iFrameType))
                    {
                        _framesForRendering.Clear();
                        _waitIframe = true;
                    }
                }
            }
            return frame;
        }

        /// <summary>
        /// Only the intake queue is cleared; frames already in the rendering queue stay readable.
        /// </summary>
        public void Stop()
        {
            _cancellationTokenSource?.Cancel();
            _frameQueue.Clear();
        }

        public string GetStatictics()
        {
            return _stat.GetStatictics();
        }

        public void ClearStatistics()
        {
            _stat.Clear();
        }

        public bool TryGetAvgBufferingFrameInterval(out double avgBufferingFrameInterval)
        {
            return _stat.TryGetAvgFrameInterval(out avgBufferingFrameInterval);
        }

        private void EnqueueFrameToRenderingQueue(RawFrame frame)
        {
            if (_streamFormat == VideoStreamFormat.H264)
            {
                lock (_lockObj)
                {
                    // After a flush, every frame is discarded until one with the I-frame marker
                    // arrives. That frame clears the flag and is queued.
                    if (_waitIframe && frame.ContentType.Contains(_iFrameType))
                    {
                        _waitIframe = false;
                    }

                    if (!_waitIframe)
                    {
                        _framesForRendering.Enqueue(frame);
                    }
                }

                return;
            }

            _framesForRendering.Enqueue(frame);
        }

        private void Start()
        {
            _cancellationTokenSource = new CancellationTokenSource();
            Task.Run(async () =>
                     {
                         try
			             {
                             // Each pass moves at most one frame. When none is taken, pendingTime
                             // stays -1 and CalcSleepTime falls back to weight 0.7.
                             while (!_cancellationTokenSource.IsCancellationRequested)
                             {
                                 var pendingTime = -1;
                                 var frame = _frameQueue.Dequeue();
                                 if (frame != null)
                                 {
                                     UpdateStatistics();
                                     pendingTime = (int)(DateTime.UtcNow - frame.ReceivedTime).TotalMilliseconds;
                                     EnqueueFrameToRenderingQueue(frame);
                                 }

                                 // Passing the token lets Stop end the wait at once; this throws
                                 // the OperationCanceledException handled below.
                                 await Task.Delay(CalcSleepTime(pendingTime), _cancellationTokenSource.Token);
                             }
                         }
                         catch (OperationCanceledException)
                         {
                             // Stop cancels the delay: a normal end, not an error.
                         }
                         catch (Exception e)
                         {
                             this.RaiseErrorOccured(e);
                         }
                     });
        }

        /// <summary>
        /// Sleeps longer when frames have waited less than the buffer length, and shorter when they
        /// have waited more. With buffer 1000 ms and base 30 ms: pending 400 gives ratio 0.6 × 0.7
        /// = 0.42, weight 1.42, sleep 42 ms. Pending 1500 gives ratio −0.5 × 2 = −1, weight 0,
        /// clamped to 0.3, sleep 9 ms. No frame gives weight 0.7, sleep 21 ms. _bufferLengthMs is
        /// never zero here, because the loop runs only when buffering is enabled.
        /// </summary>
        private int CalcSleepTime(int pendingTime)
        {
            var sleepTimeWeight = 0.7;
            if (pendingTime > 0)
            {
                var delayRatio = (_bufferLengthMs - pendingTime) / _bufferLengthMs;
                delayRatio *= delayRatio > 0 ? 0.7 : 2;
                sleepTimeWeight = 1 + delayRatio;
                if (sleepTimeWeight < 0.3)
                    sleepTimeWeight = 0.3;
                if (sleepTimeWeight > 2)
                    sleepTimeWeight = 2;
            }

            return (int)(_avgFrameInterval * sleepTimeWeight);
        }

        private void UpdateStatistics()
        {
            // Records both queue lengths, then copies the average frame interval into the pacing
            // base, truncated to whole milliseconds.
            this._stat.AddStatistics(_frameQueue.Count, _framesForRendering.Count);
            if (_stat.TryGetAvgFrameInterval(out var avgFrameInterval))
            {
                _avgFrameInterval = (int)avgFrameInterval;
            }
        }

        private void RaiseErrorOccured(Exception e) { ErrorOccurred?.Invoke(e); }
    }
}
