/*
 * Plays an HEVC channel through a chain built once in the constructor: an ActiveCamera feeds an
 * HevcStreamSource, whose frames pass through a buffering source that also records stream
 * statistics. Buffered frames go to a decoder bound to the display surface. Decoded-frame,
 * resolution and failure events become player state changes, frame timestamps and
 * FailedToDecodeVideo. Stream and checker handlers stay attached for the object's lifetime, while
 * the decoder is created anew on every Play and disposed on Stop. Each decoded frame refreshes the
 * checker's last-frame time.
 */
using Common.Helpers;
using Core.Helpers;
using Core.Helpers.Logger;
using Core.Helpers.Util;
using Core.Helpers.Video;
using Core.Helpers.Video.Hevc;
using Core.Helpers.VideoPlayer;
using Brirarel.Interfaces;
using Manager;
using Brirarel.Models;
using Brirarel.Util;
using Brirarel.Util.Hevc;
using System;
using System.Text;

namespace Brirarel.VideoPlayer
{
    public class HevcPlayerController : PlayerController
    {
        private readonly IVideoStreamSource<HevcFrameWrapper> _bufferingHevcStreamSource;  

        private readonly IDecodedVideoDisplay _hevcDisplay;  
        private readonly ILogger _logger;  

        private HevcDecoder _hevcDecoder;
        private readonly VideoStreamStatistics _videoStreamStatistics = new VideoStreamStatistics();  

        public HevcPlayerController(IDecodedVideoDisplay hevcDisplay)
        {
            _hevcDisplay = hevcDisplay;
            NoConnectionChecker = new NoConnectionChecker();
            _logger = ApplicationManager.Log;
            Camera = new ActiveCamera(ApplicationManager.AudioPlayerKeeper, Encoding.ASCII, _logger,
                                      SharedLogic.HttpClient);
            HevcStreamSource hevcStreamSource = new HevcStreamSource(Camera, _logger);
            _bufferingHevcStreamSource = new BufferingStreamSource<HevcFrameWrapper>(
                hevcStreamSource,
                _videoStreamStatistics,
                _logger);
            // Subscribed once here; Play and Stop only start and stop the source, so these
            // handlers are not added twice.
            _bufferingHevcStreamSource.FrameReceived += OnFrameReceived;
            _bufferingHevcStreamSource.LastFrameMarkReceived += OnArchiveEnded;
            NoConnectionChecker.WaitingForConnection += OnWaitingForConnection;
            NoConnectionChecker.ConnectionLost += OnConnectionLost;
        }
        
        public event Action FailedToDecodeVideo;

        public override void Play(ChannelConnectionParams connectionParams)
        {
            // Stop first disposes any decoder from an earlier Play, so each call starts with a
            // fresh decoder on the display's current surface.
            Stop();
            ConnectionParams = connectionParams;
            // The decoder is created and subscribed before frames are requested, so
            // OnFrameReceived has a decoder when the first buffered frame arrives.
            _hevcDecoder = new HevcDecoder(_hevcDisplay.Surface, _logger);
            _hevcDecoder.VideoResolutionReceived += OnVideoResolutionReceived;
            _hevcDecoder.FrameDecoded += OnFrameDecoded;
            _hevcDecoder.FramesDecodingFailed += OnFramesDecodingFailed;
            _bufferingHevcStreamSource.StartReceivingFrames(ConnectionParams);
            // Stamping the current time before Start makes the checker measure its wait from the
            // start of this playback.
            NoConnectionChecker.LastReceivedFrameTime = DateTime.Now;
            NoConnectionChecker.Start();
        }

        public override void Stop()
        {
            NoConnectionChecker.Stop();
            _bufferingHevcStreamSource.StopReceivingFrames();
            // The checker and the stream are stopped even when Play has not run yet; only the
            // decoder teardown needs a decoder.
            if (_hevcDecoder == null)
                return;
            _hevcDecoder.VideoResolutionReceived -= OnVideoResolutionReceived;
            _hevcDecoder.FrameDecoded -= OnFrameDecoded;
            _hevcDecoder.FramesDecodingFailed -= OnFramesDecodingFailed;
            _hevcDecoder.Dispose();
            _hevcDecoder = null;
        }

        private void OnFramesDecodingFailed()
        {
            FailedToDecodeVideo?.Invoke();
        }

        private void OnFrameDecoded(DateTime decodedFrameTimeStamp)
        {
            RaisePlayerStateChanged(VideoPlayerState.ShowingFrames);
            RaiseFrameReceived(decodedFrameTimeStamp);
            NoConnectionChecker.LastReceivedFrameTime = DateTime.Now;
        }

        private void OnVideoResolutionReceived(System.Drawing.Size videoResolution)
        {
            _hevcDisplay.SetSize(videoResolution.Width, videoResolution.Height);
        }

        private void OnFrameReceived(HevcFrameWrapper frame)
        {
            // Each buffered frame goes straight to the current decoder; its result comes back
            // through OnFrameDecoded or OnFramesDecodingFailed.
            _hevcDecoder.DecodeFrame(frame);
        }

        private void OnArchiveEnded(DateTime lastFrameTimeUtc)
        {
            // The last frame's time is reported as a received frame before the state switches, so
            // listeners get the position where the archive ends.
            RaiseFrameReceived(lastFrameTimeUtc);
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
    }
}
