/*
 * Passes on the camera's HEVC frames from a long-running task that polls the camera, and passes on
 * the camera's archive-end event as the last frame mark. StartReceivingFrames stops any earlier
 * loop, starts the camera and then starts a loop with its own cancellation token. Each frame's
 * time stamp is stored in LastReceivedFrameTimeStampUtc before FrameReceived is raised on the
 * loop's thread. StopReceivingFrames cancels that token and stops the camera.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Helpers;
using Core.Helpers.Logger;
using Core.Helpers.Util;
using Core.Helpers.VideoPlayer;
using Brirarel.Util.Hevc;

namespace Brirarel.VideoPlayer
{
    /// <summary>
    /// Pulls the camera's frames on a thread of its own and passes each on as an HevcFrameWrapper. The end
    /// of an archive is passed on as the last frame mark.
    /// </summary>
    public class HevcStreamSource : IVideoStreamSource<HevcFrameWrapper>
    {
        /// <summary>
        /// This is the wait passed to each GetRawFrame call, so when no frame comes the loop gets
        /// back to its cancellation check after each wait.
        /// </summary>
        private const int FrameWaitTimeoutMs = 100;

        private readonly ActiveCamera _camera;
        private readonly ILogger _logger;
        private CancellationTokenSource _cancellationTokenSource;

        public HevcStreamSource(ActiveCamera camera, ILogger logger)
        {
            _camera = camera;
            _logger = logger;
            _camera.ArchiveEnded += OnArchiveEnded;
        }

        public event Action<HevcFrameWrapper> FrameReceived;

        public event Action<DateTime> LastFrameMarkReceived;

        public DateTime LastReceivedFrameTimeStampUtc { get; private set; }

        public void StartReceivingFrames(ChannelConnectionParams connectionParams)
        {
            // Stopping first keeps a second start from leaving the old loop running beside the new
            // one.
            StopReceivingFrames();
            _camera.StartReceivingFrames(connectionParams);
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;
            // The token is passed to StartNew as well, so a task cancelled before it is scheduled
            // never runs. LongRunning asks for a thread of its own because the loop blocks in
            // GetRawFrame.
            Task.Factory.StartNew(() => ReceiveFramesInLoop(token), token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public void StopReceivingFrames()
        {
            _cancellationTokenSource?.Cancel();
            // The old loop keeps its copy of the token, so it still sees the cancellation after
            // this field is cleared.
            _cancellationTokenSource = null;
            _camera.StopReceivingFrames();
        }

        private void ReceiveFramesInLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    var rawFrame = _camera.GetRawFrame(FrameWaitTimeoutMs);
                    // The token is checked again after the wait, so a frame that arrives after a
                    // stop is dropped and not passed on.
                    if (rawFrame == null || token.IsCancellationRequested)
                    {
                        continue;
                    }

                    LastReceivedFrameTimeStampUtc = rawFrame.TimeStamp;
                    FrameReceived?.Invoke(new HevcFrameWrapper(rawFrame));
                }
                catch (Exception e)
                {
                    // The error is logged and the loop goes on, so a camera that keeps failing
                    // logs once per pass until the loop is cancelled.
                    _logger.LogError(e, "312316ae-e771-4bfc-8025-7f44576a6063", "Receiving HEVC frames");
                }
            }
        }

        private void OnArchiveEnded(DateTime lastFrameTimeUtc)
        {
            LastFrameMarkReceived?.Invoke(lastFrameTimeUtc);
        }
    }
}
