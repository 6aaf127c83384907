/*
 * Keeps the state of the fullscreen player for one camera out of a list: the play mode, the stream
 * type, and the video, audio and archive parameters. The camera list comes from the given user
 * view, or from every camera in the config when no view is given. User actions such as switching
 * camera, mode, stream type, archive speed, direction or date update that state. They then raise
 * VideoRequested with connection parameters rebuilt for the current camera. OnFrameReceived feeds
 * the archive time back, so later archive requests start from the last shown frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;
using Core.Helpers;
using Core.Helpers.Servers;
using Brirarel.Interfaces;
using Brirarel.Models;
using Manager;

namespace Brirarel.Presenters
{
    public class FullscreenPresenter
    {
        private readonly IFullscreenView _view;
        private readonly MultipleServersConfig _config;
        private readonly UserView _currentView;
        /// <summary>
        /// May be null when the caller passes no formats; it is passed as is to
        /// VideoStreamSelector.
        /// </summary>
        private readonly HashSet<VideoStreamFormat> _availableFormats;
        private readonly int _fps;
        private List<Camera> _cameras;
        /// <summary>
        /// Step-down order used by ReduceVideoStreamQuality; Jpeg maps to itself, which ends the
        /// chain.
        /// </summary>
        private readonly Dictionary<StreamType, StreamType> _highVideoStreamQualityToLowerQualityMap;

        /// <summary>
        /// Archive position in UTC, moved both by date changes and by each received frame.
        /// </summary>
        private DateTime _archiveDateUtc;
        private bool _paused;

        public event EventHandler<VideoRequestedEventArgs> VideoRequested;

        public FullscreenPresenter(
            IFullscreenView view,
            MultipleServersConfig config,
            UserView currentView,
            int currentCameraIndex,
            DateTime arhiveTimestamp,
            StreamType currentStreamType = StreamType.Primary,
            VideoModeTypes currentMode = VideoModeTypes.Live,
            HashSet<VideoStreamFormat> availableFormats = null,
            int fps = 30)
        {
            _view = view;
            _config = config;
            _currentView = currentView;
            _availableFormats = availableFormats;
            _fps = fps;
            _archiveDateUtc = arhiveTimestamp;

            // With a view, cameras follow the view's slot keys in ascending order, and ids not
            // found among the config's cameras are dropped; for example, slots {2: B, 0: A, 1:
            // unknown} give [A, B], so index 1 is B.
            _cameras = currentView == null
                ? _config.GetChannels().OfType<Camera>().ToList()
                : _currentView
                    .Dict
                    .OrderBy(kvp => kvp.Key)
                    .Select(kvp => kvp.Value)
                    .Select(
                        cameraId =>
                            _config.GetChannels()
                                .OfType<Camera>()
                                .FirstOrDefault(cam => cam.Id == cameraId))
                    .Where(camera => camera != null)
                    .ToList();

            // Mode, index and stream type must be set before the playing params are built, because
            // that step reads all three.
            CurrentMode = currentMode;
            CurrentCameraIndex = currentCameraIndex;
            CurrentStreamType = currentStreamType;
            InitializeAudioAndVideoPlayingParams();

            _highVideoStreamQualityToLowerQualityMap = new Dictionary<StreamType, StreamType>
            {
                {StreamType.Primary, StreamType.Secondary},
                {StreamType.Secondary, StreamType.Jpeg},
                {StreamType.Jpeg, StreamType.Jpeg}
            };
        }

        public int CurrentCameraIndex { get; private set; }

        public Camera CurrentCamera => GetCurrentCamera();

        public Server CurrentServer => _config.MainServer as Server;

        public int CamerasCount => _cameras.Count;

        public VideoModeTypes CurrentMode { get; private set; }

        public AudioPlayingParams CurrentAudioParams { get; set; }

        public VideoPlayingParams CurrentVideoParams { get; set; }

        public ArchivePlayingParams CurrentArchiveParams { get; set; }

        public StreamType CurrentStreamType { get; set; }

        public void OnSwitchCamera(int cameraIndex)
        {
            CurrentCameraIndex = cameraIndex;
            InitializeAudioAndVideoPlayingParams();
            var connectionParams = GetConnectionParamsForCurrentCamera();
            // An out-of-range index gives null params, so nothing is raised; GetCurrentCamera has
            // already shown the error dialog.
            RaiseVideoRequested(connectionParams == null ? null : new VideoRequestedEventArgs(connectionParams, IsRealtimeAllowed()));
        }

        public void OnSwitchMode(VideoModeTypes mode)
        {
            if (mode == CurrentMode)
            {
                return;
            }

            var modesAvailability = GetVideoModesAvailability();
            // Modes missing from the map, such as BasedOnChannelSettings, count as available.
            var modeChoosed = modesAvailability.GetValueOrDefault(mode, true);
            var isNonBaseMode = mode != VideoModeTypes.Live && mode != VideoModeTypes.Archive;
            // Only modes other than Live and Archive are blocked; for example, Ptz on a camera
            // without PTZ is ignored, while Live is entered even when realtime is not allowed.
            if (!modeChoosed && isNonBaseMode)
            {
                return;
            }

            // Live and PTZ use the same stream, so moving between them only switches the view and
            // requests no new video.
            var isSameStream = mode == VideoModeTypes.Ptz && CurrentMode == VideoModeTypes.Live
                               || mode == VideoModeTypes.Live && CurrentMode == VideoModeTypes.Ptz;
            CurrentMode = mode;
            _view.SwitchVideoModeTo(CurrentMode);
            if (!isSameStream)
            {
                RaiseVideoRequested(new VideoRequestedEventArgs(GetConnectionParamsForCurrentCamera(), IsRealtimeAllowed()));
            }
        }

        public void OnChangeStreamType(StreamType type)
        {
            if (CurrentStreamType == type)
            {
                return;
            }

            // Set before the selector check, so the new type stays even when no camera is found.
            CurrentStreamType = type;
            var selector = GetStreamSelectorForCurrentCamera();
            if (selector == null)
            {
                return;
            }
            // Both arguments hold the new type here, so switching to Jpeg gives the server's low
            // resolution, while switching to Primary or Secondary gives the screen size.
            var resolution = GetActualVideoStreamResolution(CurrentStreamType, type);
            var info = selector.SelectStreamForStreamType(CurrentStreamType);

            // Fps and rotation carry over from the current video params.
            CurrentVideoParams = new VideoPlayingParams(info.Type, info.Format, resolution, CurrentVideoParams.Fps, CurrentVideoParams.Rotation);
            RaiseVideoRequested(new VideoRequestedEventArgs(GetConnectionParamsForCurrentCamera(), IsRealtimeAllowed()));
        }

        public void OnArchiveSpeedChanged(ArchiveSpeedValue speed)
        {
            // Expects CurrentArchiveParams to exist, which first happens when archive connection
            // params are built.
            if (speed == CurrentArchiveParams.Speed)
            {
                return;
            }

            CurrentArchiveParams = new ArchivePlayingParams(_archiveDateUtc, speed, CurrentArchiveParams.IsArchiveForward);
            RaiseVideoRequested(new VideoRequestedEventArgs(GetConnectionParamsForCurrentCamera(), IsRealtimeAllowed()));
        }

        public void OnBackwardCommand()
        {
            // The direction check runs while the pause flag is still set, so a paused player
            // resumes even in the same direction.
            OnArchiveDirectionChanged(false);
            _paused = false;
        }

        public void OnForwardCommand()
        {
            OnArchiveDirectionChanged(true);
            _paused = false;
        }

        public void OnPauseCommand()
        {
            if (_paused)
            {
                return;
            }

            // Only the flag changes; no video request is raised here.
            _paused = true;
        }

        public void OnArchiveDateChanged(DateTime date)
        {
            if (date == _archiveDateUtc)
            {
                return;
            }

            _archiveDateUtc = date;
            // Speed and direction carry over; only the start time moves.
            CurrentArchiveParams = new ArchivePlayingParams(_archiveDateUtc, CurrentArchiveParams.Speed, CurrentArchiveParams.IsArchiveForward);
            RaiseVideoRequested(new VideoRequestedEventArgs(GetConnectionParamsForCurrentCamera(), IsRealtimeAllowed()));
        }

        public bool IsStreamTypeAvailable(StreamType type)
        {
            // Secondary needs a supported alternative format and Primary a supported main format,
            // while Jpeg is always reported available.
            if (type == StreamType.Secondary)
            {
                return CurrentCamera.AlternativeStreamFormat != VideoStreamFormat.NotSuported;
            }

            return type != StreamType.Primary || CurrentCamera.MainStreamFormat != VideoStreamFormat.NotSuported;
        }

        public ChannelConnectionParams GetConnectionParamsForCurrentCamera()
        {
            if (CurrentCamera == null)
            {
                return null;
            }

            // BasedOnChannelSettings is sent to the channel as Live.
            var channelPlayingParams = new ChannePlayingParams(
                CurrentCamera.Id,
                CurrentMode == VideoModeTypes.BasedOnChannelSettings ? VideoModeTypes.Live : CurrentMode);
            var server = _config.GetServerForChannel(CurrentCamera.Id);
            // Each call builds these params with a fresh Guid, so no two requests share one.
            var connectionParams = new ServerConnectionParams(
                server.IpAddress,
                server.User,
                server.PasswordHash,
                Guid.NewGuid(),
                server.IsActiveDirectoryUser);

            if (CurrentMode == VideoModeTypes.Archive)
            {
                // The first archive request defaults to normal speed, playing forward from the
                // current archive time.
                if (null == CurrentArchiveParams)
                    CurrentArchiveParams = new ArchivePlayingParams(_archiveDateUtc, ArchiveSpeedValue.Normal, true);

                return new ArchiveConnectionParams(
                    channelPlayingParams,
                    connectionParams,
                    CurrentVideoParams,
                    CurrentAudioParams,
                    CurrentArchiveParams);
            }

            // Only live requests carry the camera name.
            return new ChannelConnectionParams(channelPlayingParams, connectionParams, CurrentVideoParams, CurrentAudioParams)
            {
                Name = CurrentCamera.Name
            };
        }

        public void OnFrameReceived(DateTime time)
        {
            // Stored so that later direction or speed changes restart the archive from this frame.
            _archiveDateUtc = time;
            // Shown in local time as day.month.two-digit-year and 24-hour time, after the
            // localized archive label.
            var date = Localization.CustomLocalization.Strings.Archive + " " + time.ToLocalTime().ToString("dd.MM.yy HH:mm:ss");
            _view.SetTime(date);
        }

        public bool IsRealtimeAllowed()
        {
            return CurrentCamera.AllowedRealtime;
        }

        public bool IsArchiveAllowed()
        {
            return CurrentCamera.AllowedArchive;
        }

        public void ReduceVideoStreamQuality()
        {
            // Primary steps down to Secondary and Secondary to Jpeg; at Jpeg the map returns Jpeg
            // and nothing changes, and types missing from the map fall back to Jpeg.
            var lowerQuality = _highVideoStreamQualityToLowerQualityMap.GetValueOrDefault(CurrentStreamType, StreamType.Jpeg);
            if (lowerQuality == CurrentStreamType)
            {
                return;
            }

            OnChangeStreamType(lowerQuality);
        }

        private CustomSize GetActualVideoStreamResolution(StreamType currentStreamType, StreamType requestedStreamQuality)
        {
            // Any type other than Jpeg plays at the screen size; only Jpeg uses the server's fixed
            // resolutions, chosen by the requested quality.
            if (currentStreamType != StreamType.Jpeg)
            {
                return _view.GetScreenSize();
            }

            var server = (Server) _config.GetServerForChannel(CurrentCamera.Id);
            switch (requestedStreamQuality)
            {
                case StreamType.Primary:
                    return new CustomSize(server.HighResolution.Width, server.HighResolution.Height);
                case StreamType.Secondary:
                    return new CustomSize(server.MiddleResolution.Width, server.MiddleResolution.Height);
                case StreamType.Jpeg:
                    return new CustomSize(server.LowResolution.Width, server.LowResolution.Height);
                default:
                    return _view.GetScreenSize();
            }
        }

        private void InitializeAudioAndVideoPlayingParams()
        {
            // With no camera the previous params stay in place.
            var selector = GetStreamSelectorForCurrentCamera();
            if (selector == null)
            {
                return;
            }

            var info = selector.SelectStreamForStreamType(CurrentStreamType);
            CurrentAudioParams = new AudioPlayingParams(CurrentCamera.IsSoundOn);
            // Resets fps to the constructor value and rotation to none, sized to the screen.
            CurrentVideoParams = new VideoPlayingParams(info.Type, info.Format, _view.GetScreenSize(), _fps, RotationMode.Rotation0);
        }

        private void OnArchiveDirectionChanged(bool isForward)
        {
            // Ignored only when the direction is unchanged and playback is not paused.
            if (isForward == CurrentArchiveParams.IsArchiveForward && !_paused)
            {
                return;
            }

            CurrentArchiveParams = new ArchivePlayingParams(_archiveDateUtc, CurrentArchiveParams.Speed, isForward);
            RaiseVideoRequested(new VideoRequestedEventArgs(GetConnectionParamsForCurrentCamera(), IsRealtimeAllowed()));
        }

        private Dictionary<VideoModeTypes, bool> GetVideoModesAvailability()
        {
            var camera = CurrentCamera;
            // BasedOnChannelSettings has no entry, so lookups for it fall back to the caller's
            // default.
            return new Dictionary<VideoModeTypes, bool>
            {
                {VideoModeTypes.Archive, camera.AllowedArchive},
                {VideoModeTypes.Live, camera.AllowedRealtime},
                {VideoModeTypes.Ptz, camera.IsPtzOn}
            };
        }

        private VideoStreamSelector GetStreamSelectorForCurrentCamera()
        {
            // Goes through GetCurrentCamera, so an out-of-range index also shows the error dialog
            // here.
            var camera = GetCurrentCamera();
            return camera == null
                ? null
                : new VideoStreamSelector(camera.MainStreamFormat, camera.AlternativeStreamFormat, _availableFormats, true);
        }

        private Camera GetCurrentCamera()
        {
            // Each out-of-range lookup shows the dialog, and one action may look up the camera
            // more than once.
            if (CurrentCameraIndex >= 0 && CurrentCameraIndex < _cameras.Count)
            {
                return _cameras[CurrentCameraIndex];
            }

            _view.ShowErrorDialog(string.Empty, Localization.CustomLocalization.Strings.CameraNotFound, true);
            return null;
        }

        private void RaiseVideoRequested(VideoRequestedEventArgs e)
        {
            // Null args mean no camera was found, so subscribers are not called.
            if (e == null)
            {
                return;
            }
            VideoRequested?.Invoke(this, e);
        }
    }
}
