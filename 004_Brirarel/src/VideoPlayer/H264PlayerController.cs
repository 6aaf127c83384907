/*
 * Plays one channel by feeding camera frames into an H.264 decoder helper that draws onto the
 * display's surface. Decoder and connection-checker events are turned into player state changes
 * and frame timestamps. Play detaches the handlers left by the previous run, starts the camera,
 * hands the camera and surface to the decoder helper, and then starts the checker. Stop halts the
 * checker and camera, detaches the decoder handlers, clears the decoder and releases the surface.
 * Every drawn frame refreshes the checker's last-frame time.
 */
using Common.Helpers;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Util;
using Brirarel.Util.H264;
using System;

namespace Brirarel.VideoPlayer
{
    public class H264PlayerController : PlayerController
    {
        private readonly IDecodedVideoDisplay _decodedVideoDisplay;
        private H264DecoderHelper _decoderHelper;

        public event Action FailedToDecodeVideo;

        public H264PlayerController(IDecodedVideoDisplay decodedVideoDisplay)
        {
            _decodedVideoDisplay = decodedVideoDisplay;
            NoConnectionChecker = new NoConnectionChecker();
            _decoderHelper = new H264DecoderHelper();
        }

        public override void Play(ChannelConnectionParams connectionParams)
        {
            ConnectionParams = connectionParams;
            // Detached before StartCamera so the handler ends up attached once to whichever camera
            // is current; on a first Play, Camera may still be null and nothing is detached.
            if (Camera != null)
                Camera.ArchiveEnded -= OnArchiveEnded;
            // The checker's handlers likewise: detached here and attached below, so each Play leaves one of each.
            NoConnectionChecker.WaitingForConnection -= OnWaitingForConnection;
            NoConnectionChecker.ConnectionLost -= OnConnectionLost;
            StartCamera();
            Camera.ArchiveEnded += OnArchiveEnded;
            _decoderHelper.SetSurface(_decodedVideoDisplay.Surface);
            _decoderHelper.SetRawFrameDataSource(Camera);
            _decoderHelper.FrameResolutionReceived += OnFrameResolutionReceived;
            _decoderHelper.OnFrameDrawn += OnFrameDrawn;
            _decoderHelper.NotEnoughResourcesForDecoding += OnNotEnoughResourcesForDecoding;
            NoConnectionChecker.WaitingForConnection += OnWaitingForConnection;
            NoConnectionChecker.ConnectionLost += OnConnectionLost;
            // Stamping the current time before Start makes the checker measure its wait from the
            // start of this playback, not from a frame of an earlier run.
            NoConnectionChecker.LastReceivedFrameTime = DateTime.Now;
            NoConnectionChecker.Start();
        }

        public override void Stop()
        {
            NoConnectionChecker.Stop();
            // When no connection params have been set, StopCamera is skipped, so Stop can run
            // before any Play.
            if (ConnectionParams != null)
                StopCamera();
            _decoderHelper.FrameResolutionReceived -= OnFrameResolutionReceived;
            _decoderHelper.OnFrameDrawn -= OnFrameDrawn;
            _decoderHelper.NotEnoughResourcesForDecoding -= OnNotEnoughResourcesForDecoding;
            _decoderHelper.Clear(true);
            _decoderHelper.SetSurface(null);
        }

        private void OnNotEnoughResourcesForDecoding()
        {
            FailedToDecodeVideo?.Invoke();
        }

        private void OnArchiveEnded(DateTime time)
        {
            // Detaching the draw handler keeps frames drawn after the archive end from setting
            // ShowingFrames over NoArchiveFrames or refreshing the checker; the next Play attaches
            // it again.
            _decoderHelper.OnFrameDrawn -= OnFrameDrawn;
            RaisePlayerStateChanged(VideoPlayerState.NoArchiveFrames);
        }

        private void OnConnectionLost(object sender, EventArgs args)
        {
            RaisePlayerStateChanged(VideoPlayerState.NoConnection);
        }

        private void OnWaitingForConnection(object sender, EventArgs args)
        {
            RaisePlayerStateChanged(VideoPlayerState.WaitingForFrames);
        }

        private void OnFrameDrawn(OutputFrameInfo info)
        {
            RaisePlayerStateChanged(VideoPlayerState.ShowingFrames);
            RaiseFrameReceived(info.FrameTimeStamp);
            NoConnectionChecker.LastReceivedFrameTime = DateTime.Now;
        }

        private void OnFrameResolutionReceived(System.Drawing.Size size)
        {
            _decodedVideoDisplay?.SetSize(size.Width, size.Height);
        }
    }
}
