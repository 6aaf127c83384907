/*
 * Picks one of three format players for each play and merges their events into its own. Play
 * always stops all three players before starting the one that matches the stream's VideoFormat, so
 * only one runs at a time. State events from every player pass through one gate that drops repeats
 * of CurrentState, while frame events pass straight through. Decode failures come from the H.264
 * and HEVC players only.
 */
using System;
using Common.Helpers;
using Brirarel.Interfaces;
using Brirarel.Models;

namespace Brirarel.VideoPlayer
{
    public class VideoPlayerController
    {
        public event EventHandler<VideoPlayerState> PlayerStateChanged;
        public event EventHandler<DateTime> FrameReceived;
        public event Action FailedToDecodeVideo;

        public VideoStreamFormat CurrentFormat { get; set; }
        public VideoPlayerState CurrentState { get; set; }

        private readonly H264PlayerController _h264PlayerController;
        private readonly HevcPlayerController _hevcPlayerController;
        private readonly MjpegPlayerController _mjpegPlayerController;

        public VideoPlayerController(IDecodedVideoDisplay decodedVideoDisplay, IMjpegDisplay mjpegDisplay)
        {
            _mjpegPlayerController = new MjpegPlayerController(mjpegDisplay);
            _h264PlayerController = new H264PlayerController(decodedVideoDisplay);
            _hevcPlayerController = new HevcPlayerController(decodedVideoDisplay);
            _h264PlayerController.PlayerStateChanged += (sender, state) => RaisePlayerStateChanged(state);
            _h264PlayerController.FrameReceived += (sender, time) => RaiseFrameReceived(time);
            _h264PlayerController.FailedToDecodeVideo += OnFailedToDecodeVideo;

            _mjpegPlayerController.PlayerStateChanged += (sender, state) => RaisePlayerStateChanged(state);
            _mjpegPlayerController.FrameReceived += (sender, time) => RaiseFrameReceived(time);

            _hevcPlayerController.PlayerStateChanged += (sender, state) => RaisePlayerStateChanged(state);
            _hevcPlayerController.FrameReceived += (sender, time) => RaiseFrameReceived(time);
            _hevcPlayerController.FailedToDecodeVideo += OnFailedToDecodeVideo;
        }

        public void Play(ChannelConnectionParams connectionParams, bool realTimeAllowed, bool archiveAllowed)
        {
            // Stopping first keeps a previous stream, in any format, from running alongside the
            // new one.
            Stop();
            PlayInternal(connectionParams, realTimeAllowed, archiveAllowed);
        }

        public void Stop()
        {
            _mjpegPlayerController.Stop();
            _h264PlayerController.Stop();
            _hevcPlayerController.Stop();
            // Set directly, without an event, so the WaitingForFrames that PlayInternal raises
            // next always differs from it and is passed on.
            CurrentState = VideoPlayerState.None;
        }

        private void OnFailedToDecodeVideo()
        {
            FailedToDecodeVideo?.Invoke();
        }

        private void PlayInternal(ChannelConnectionParams connectionParams, bool realtimeAllowed, bool archiveAllowed)
        {
            RaisePlayerStateChanged(VideoPlayerState.WaitingForFrames);
            var mode = connectionParams.VideoMode;
            var isArchiveOrRealtimeAllowed = mode == VideoModeTypes.Archive || mode == VideoModeTypes.Realtime;
            // Authorization is checked only for Archive and Realtime; other modes play regardless.
            // Example: Archive with archiveAllowed false raises NoAuthorization and returns
            // without starting a player or changing CurrentFormat.
            if ((mode == VideoModeTypes.Archive && !archiveAllowed || mode == VideoModeTypes.Realtime && !realtimeAllowed)
                && isArchiveOrRealtimeAllowed)
            {
                RaisePlayerStateChanged(VideoPlayerState.NoAuthorization);
                return;
            }
            // A format with no case starts no player, but CurrentFormat is still updated and the
            // state stays WaitingForFrames.
            switch (connectionParams.VideoFormat)
            {
                case VideoStreamFormat.H264:
                    _h264PlayerController.Play(connectionParams);
                    break;
                case VideoStreamFormat.Mjpeg:
                    _mjpegPlayerController.Play(connectionParams);
                    break;
                case VideoStreamFormat.H265:
                    _hevcPlayerController.Play(connectionParams);
                    break;
            }
            CurrentFormat = connectionParams.VideoFormat;
        }

        private void RaisePlayerStateChanged(VideoPlayerState newState)
        {
            // Repeated states are dropped; for example, the MJPEG player's ShowingFrames on every
            // tick reaches subscribers once, until the state changes.
            if (CurrentState == newState)
            {
                return;
            }
            CurrentState = newState;
            PlayerStateChanged?.Invoke(this, newState);
        }

        private void RaiseFrameReceived(DateTime frameTimestamp)
        {
            FrameReceived?.Invoke(this, frameTimestamp);
        }
    }
}
