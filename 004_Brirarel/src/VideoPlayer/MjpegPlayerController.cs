/*
 * Plays MJPEG by polling the camera on a timer instead of receiving pushed frames. Play starts the
 * camera and creates a System.Timers.Timer that ticks Fps times a second. Each tick fetches a raw
 * frame, stamps the connection checker, raises state and frame events, and hands the frame to the
 * display. NoConnectionChecker reports waiting and loss when ticks stop finding frames, and Stop
 * tears down the camera, the checker and the timer.
 */
using System;
using System.Timers;
using Common.Helpers;
using Brirarel.Interfaces;
using Brirarel.Models;

namespace Brirarel.VideoPlayer
{
    public class MjpegPlayerController: PlayerController
    {
        private Timer _timer;
        private readonly IMjpegDisplay _display;
        
        public MjpegPlayerController(IMjpegDisplay display)
        {
            _display = display;
            NoConnectionChecker = new NoConnectionChecker();
        }

        public override void Play(ChannelConnectionParams connectionParams)
        {
            ConnectionParams = connectionParams;
            if (Camera != null)
            {
                // Unhooked before the camera is restarted, because StartCamera reuses the same
                // camera object and repeated Play calls would otherwise stack handlers.
                Camera.ArchiveEnded -= OnArchiveEnded;
            }
            StartCamera();
            Camera.ArchiveEnded += OnArchiveEnded;
            // Example: Fps 25 gives a 40 ms interval; Fps must be positive, because 1000f / 0 is
            // infinity, which the Timer constructor rejects.
            _timer = new Timer(1000f / ConnectionParams.Fps);
            _timer.Elapsed += (sender, args) =>
            {
                try
                {
                    var frame = Camera.GetRawFrame(0);
                    // An empty poll leaves LastReceivedFrameTime unchanged, so a run of them lets
                    // that time age for the checker.
                    if (frame == null)
                    {
                        return;
                    }
                    NoConnectionChecker.LastReceivedFrameTime = DateTime.Now;
                    // Raised on every frame; VideoPlayerController passes it on only when the
                    // state actually changes.
                    RaisePlayerStateChanged(VideoPlayerState.ShowingFrames);
                    RaiseFrameReceived(frame.TimeStamp);
                    _display?.ShowFrame(frame);
                }
                catch (Exception)
                {
                    // ignored
                }
            };
            _timer.Start();
            // Detached first, so each Play leaves one handler of each.
            NoConnectionChecker.WaitingForConnection -= OnWaitingForConnection;
            NoConnectionChecker.ConnectionLost -= OnConnectionLost;
            NoConnectionChecker.WaitingForConnection += OnWaitingForConnection;
            NoConnectionChecker.ConnectionLost += OnConnectionLost;
            // Counts from now, so the wait for the first frame is measured from this Play.
            NoConnectionChecker.LastReceivedFrameTime = DateTime.Now;
            NoConnectionChecker.Start();
        }

        public override void Stop()
        {
            // Before any Play, both ConnectionParams and _timer are null, so this returns before
            // the timer is used.
            if (ConnectionParams == null)
            {
                return;
            }
            StopCamera();
            NoConnectionChecker.Stop();
            _timer.Stop();
            _timer.Dispose();
        }

        private void OnArchiveEnded(DateTime time)
        {
            // Frames still buffered would switch the state back to ShowingFrames, as in the H.264 player.
            _timer.Stop();
            RaisePlayerStateChanged(VideoPlayerState.NoArchiveFrames);
        }

        private void OnWaitingForConnection(object sender, EventArgs args)
        {
            RaisePlayerStateChanged(VideoPlayerState.WaitingForFrames);
        }

        private void OnConnectionLost(object sender, EventArgs args)
        {
            RaisePlayerStateChanged(VideoPlayerState.NoConnection);
        }
    }
}
