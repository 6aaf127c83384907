/*
 * Sits between a video source and its consumer. Frames from the source are queued under a lock,
 * and a long-running task takes them off and raises FrameReceived, waiting after each one for a
 * delay derived from the measured frame interval. StartReceivingFrames resets the queue, the
 * statistics and the last frame mark before starting a new loop; StopReceivingFrames stops the
 * source and cancels the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Common.Helpers;
using Core.Helpers.Logger;
using Core.Helpers.Video;
using Core.Helpers.VideoPlayer;

namespace Brirarel.VideoPlayer
{
    /// <summary>
    /// Buffers the frames of a source and lets them out at the stream's average frame interval, twice as
    /// fast while more than TargetBufferedFramesCount wait. The source's last frame mark is passed on once
    /// the buffer has run empty.
    /// </summary>
    public class BufferingStreamSource<T> : IVideoStreamSource<T> where T : IFrameWrapper
    {
        private const int TargetBufferedFramesCount = 5;
        private const int FrameWaitTimeoutMs = 100;

        private readonly IVideoStreamSource<T> _source;
        private readonly VideoStreamStatistics _statistics;
        private readonly ILogger _logger;
        private readonly object _lockObj = new object();
        private BlockingCollection<T> _frames = new BlockingCollection<T>();
        private CancellationTokenSource _cancellationTokenSource;
        private DateTime? _lastFrameMark;

        public BufferingStreamSource(IVideoStreamSource<T> source, VideoStreamStatistics statistics, ILogger logger)
        {
            _source = source;
            _statistics = statistics;
            _logger = logger;
            _source.FrameReceived += OnSourceFrameReceived;
            _source.LastFrameMarkReceived += OnSourceLastFrameMarkReceived;
        }

        public event Action<T> FrameReceived;

        public event Action<DateTime> LastFrameMarkReceived;

        public DateTime LastReceivedFrameTimeStampUtc => _source.LastReceivedFrameTimeStampUtc;

        public void StartReceivingFrames(ChannelConnectionParams connectionParams)
        {
            // Stopping first cancels any loop still running, so the previous loop ends instead of
            // releasing frames alongside the new one.
            StopReceivingFrames();
            lock (_lockObj)
            {
                // A fresh queue drops frames left from the last stream; the lock keeps a frame
                // arriving now from landing in the old queue.
                _frames = new BlockingCollection<T>();
                _lastFrameMark = null;
            }

            _statistics.Clear();
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;
            // The loop captures this queue and token, so a later restart cannot switch an old loop
            // onto the new queue.
            var frames = _frames;
            Task.Factory.StartNew(() => ReleaseFramesInLoop(frames, token), token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            _source.StartReceivingFrames(connectionParams);
        }

        public void StopReceivingFrames()
        {
            _source.StopReceivingFrames();
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = null;
        }

        private void OnSourceFrameReceived(T frame)
        {
            _statistics.AddFrame(frame.ReceiveTimeUtc);
            lock (_lockObj)
            {
                _frames.Add(frame);
            }
        }

        private void OnSourceLastFrameMarkReceived(DateTime lastFrameTimeUtc)
        {
            lock (_lockObj)
            {
                _lastFrameMark = lastFrameTimeUtc;
            }
        }

        private void ReleaseFramesInLoop(BlockingCollection<T> frames, CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    // TryTake waits up to 100 ms and throws OperationCanceledException on cancel,
                    // which ends the loop quietly. A timeout means the queue is empty, the only
                    // time a pending last frame mark is raised.
                    if (!frames.TryTake(out var frame, FrameWaitTimeoutMs, token))
                    {
                        RaiseLastFrameMarkIfReceived();
                        continue;
                    }

                    FrameReceived?.Invoke(frame);
                    // Waiting on the token's handle lets a cancel cut the delay short.
                    token.WaitHandle.WaitOne(GetReleaseDelayMs(frames.Count));
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                _logger.LogError(e, "bd0ee2ba-1378-4a06-b0df-9b500004c3c5", "Buffering video frames");
            }
        }

        /// <summary>
        /// With no average interval yet there is no delay. For example, an average of 40 gives 40
        /// ms with 3 frames queued and 20 ms with 8, letting the queue drain back toward 5.
        /// </summary>
        private int GetReleaseDelayMs(int bufferedFramesCount)
        {
            if (!_statistics.TryGetAvgFrameInterval(out var avgFrameInterval))
            {
                return 0;
            }

            return (int)(bufferedFramesCount > TargetBufferedFramesCount ? avgFrameInterval / 2 : avgFrameInterval);
        }

        private void RaiseLastFrameMarkIfReceived()
        {
            // The mark is read and cleared under the lock, so each mark is raised once, and the
            // event is invoked outside the lock.
            DateTime? lastFrameMark;
            lock (_lockObj)
            {
                lastFrameMark = _lastFrameMark;
                _lastFrameMark = null;
            }

            if (lastFrameMark.HasValue)
            {
                LastFrameMarkReceived?.Invoke(lastFrameMark.Value);
            }
        }
    }
}
