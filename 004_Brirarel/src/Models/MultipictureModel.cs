/*
 * Runs the multi-camera picture. StartCameras compares the requested camera ids with the running
 * ones, stops removed cameras and starts new ActiveCamera streams of secondary MJPEG video. A
 * timer, started by StartCamera, polls every camera each 1000/Fps ms under _lockObj. It publishes
 * the frames it gets through FramesReceived and raises waiting or lost-connection events for
 * silent cameras. The newest frame per camera is kept, so SaveLastFrames can store it per grid
 * type and TryGetPreviewForChannel can return it later.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Helpers.Logger;
using Core.Helpers.ScrollableMultipicture;
using Core.Helpers.Servers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Android.Net;
using Timer = System.Timers.Timer;
using Manager;
using Brirarel.Storage;
using Core.Helpers.Util;
using Common.Helpers;
using Common.Util;
using System.Text;

namespace Brirarel.Models
{
    public class MultipictureModel
    {
        private readonly MultipleServersConfig _config;
        /// <summary>
        /// A camera is reported as waiting after more than 8 seconds without a drawn frame, and as
        /// lost after more than 20.
        /// </summary>
        private const int WaitingForFrameTimeoutSec = 8;
        private const int LostConnectionTimeoutSec = 20;
        private List<ActiveCamera> _cameras;
        private Timer _fetchFramesTimer;
        /// <summary>
        /// Guards _cameras between StartCamera, StopCamera and FetchFrames, which runs on timer
        /// threads.
        /// </summary>
        private readonly object _lockObj = new object();
        private LastFrameStorage _lastFrameStorage;
        /// <summary>
        /// Newest frame per camera id, written by FetchFrames and read by SaveLastFrames.
        /// </summary>
        private Dictionary<Guid, RawFrame> _lastReceivedFrames;

        public event EventHandler<MultipitureFramesEventArgs> FramesReceived;

        public event EventHandler<WaitingConnectionEventArgs> WaitingFrameTimeoutElapsed;

        public event EventHandler<LostConnectionEventArgs> LostConnectionTimeoutElapsed;

        public event EventHandler<Guid> NoAuthorizationDetected;

        public int Fps { get; }

        /// <summary>
        /// Fps sets both the requested stream rate and the poll period; the default of 4 gives a
        /// 250 ms timer.
        /// </summary>
        public MultipictureModel(MultipleServersConfig config, int fps = 4)
        {
            Fps = fps;
            _config = config;
            Initialize();
        }

        /// <summary>
        /// Only the first size in each id's group is used. Example: with {A, B} running and {B, C}
        /// requested, A is stopped, C is started and B is left as it was, even if its size changed.
        /// </summary>
        public void StartCameras(ILookup<Guid, Size> camerasWithResolution)
        {
            var oldCameras = _cameras.Select(camera => camera.Id).ToList();
            var newCameras = camerasWithResolution.Select(pair => pair.Key).ToList();
            var intersectedCameras = newCameras.Intersect(oldCameras);
            // Evaluated lazily over oldCameras, a copied list, so StopCamera can remove from
            // _cameras while this loop runs.
            var deletedCameras = oldCameras.Where(guid => !intersectedCameras.Contains(guid));
            var createdCameras = newCameras
                .Where(guid => !intersectedCameras.Contains(guid))
                .ToDictionary(guid => guid, guid => camerasWithResolution[guid]);
            foreach (var id in deletedCameras)
            {
                StopCamera(id);
            }
            foreach (var cameraPair in createdCameras)
            {
                StartCamera(cameraPair.Key, cameraPair.Value.First());
            }
        }

        /// <summary>
        /// Ids not among the configured Camera channels are ignored. Cameras without realtime
        /// permission raise NoAuthorizationDetected and are not connected.
        /// </summary>
        private void StartCamera(Guid camerasId, Size resolution)
        {
            var camera = _config.GetChannels().OfType<Camera>().FirstOrDefault(cam => cam.Id == camerasId);
            if(camera == null)
            {
                return;
            }

            if (!camera.AllowedRealtime)
            {
                RaiseNoAuthorizationDetected(camerasId);
                return;
            }

            var connParams = CreateConnectionParams(camerasId, resolution);

            try
            {
                // A camera already running with this id and mode is left alone, so no second
                // stream is opened.
                var activeCamera = _cameras.FirstOrDefault(cam => cam.Id == connParams.Id && cam.Mode == connParams.VideoMode);
                if (activeCamera != null)
                {
                    return;
                }
                activeCamera = new ActiveCamera(ApplicationManager.AudioPlayerKeeper, Encoding.ASCII, ApplicationManager.Log, Core.Helpers.SharedLogic.HttpClient);
                // If StartReceivingFrames throws, the camera is never added; the error is logged
                // and the timer check below still runs.
                activeCamera.StartReceivingFrames(connParams);
                // Shared with StopCamera, which removes under the same lock, and with FetchFrames.
                lock (_lockObj)
                {
                    _cameras.Add(activeCamera);
                }
            }
            catch (Exception e)
            {
                ApplicationManager.Log.LogError(e, "b65ace8c-3633-4746-b5af-f5c17806e7f2", "StartCamera", false);
            }

            // Once started, the timer keeps running until StopCameras, even while no camera is in
            // the list.
            if (!_fetchFramesTimer.Enabled)
            {
                _fetchFramesTimer.Start();
            }
        }

        /// <summary>
        /// Combines the channel's server address and credentials with a secondary MJPEG stream at
        /// the requested width, height and Fps, original rotation, and audio parameters built with
        /// false.
        /// </summary>
        private ChannelConnectionParams CreateConnectionParams(Guid cameraId, Size resolution)
        {
            var playingParams = new ChannePlayingParams(cameraId, VideoModeTypes.Multipicture);
            var currentServer = _config.GetServerForChannel(cameraId);
            var serverConnParams = new ServerConnectionParams(currentServer.IpAddress, currentServer.User,
                currentServer.PasswordHash, Guid.Empty, currentServer.IsActiveDirectoryUser);
            var videoParams = new VideoPlayingParams(StreamType.Secondary, VideoStreamFormat.Mjpeg,
                new CustomSize(resolution.Width, resolution.Height), Fps, RotationMode.Original);
            var audioParams = new AudioPlayingParams(false);
            return new ChannelConnectionParams(playingParams, serverConnParams, videoParams, audioParams);
        }

        private void StopCamera(Guid cameraId)
        {
            // Stopping and removing under the lock means FetchFrames cannot poll a camera halfway
            // through its removal; only multipicture-mode cameras match.
            lock (_lockObj)
            {
                var camera =
                    _cameras.FirstOrDefault(cam => cam.Id == cameraId && cam.Mode == VideoModeTypes.Multipicture);
                if (camera == null)
                {
                    return;
                }
                camera.StopReceivingFrames();
                _cameras.Remove(camera);
            }
        }

        public void StopCameras()
        {
            _fetchFramesTimer.Stop();
            // Iterates a copy because StopCamera removes from _cameras; the final Clear also drops
            // any camera StopCamera did not match.
            var cameras = new List<ActiveCamera>(_cameras);
            foreach (var camera in cameras)
            {
                StopCamera(camera.Id);
            }
            _cameras.Clear();
        }

        /// <summary>
        /// Only running cameras that have delivered a frame are stored. Each frame's Length bytes
        /// are copied from BeginOffset and keyed by camera and current grid type, and then storage
        /// is written once.
        /// </summary>
        public void SaveLastFrames()
        {
            foreach (var camera in _cameras)
            {
                var id = camera.Id;
                if (_lastReceivedFrames.TryGetValue(id, out var lastFrame))
                {
                    var data = new byte[lastFrame.Data.Length];
                    Buffer.BlockCopy(lastFrame.Data.Buffer, lastFrame.Data.BeginOffset, data, 0, lastFrame.Data.Length);
                    _lastFrameStorage.AddFrame(id, GetCurrentGridType(), data);
                }
            }

            _lastFrameStorage.SaveFrames();
        }

        public bool TryGetPreviewForChannel(Guid cameraId, out RawFrame previewFrame)
        {
            previewFrame = null;
            // Returns false when nothing is stored for this camera and grid type; found bytes
            // become an mjpeg frame stamped now.
            var frameData = _lastFrameStorage.GetFrameForChannel(cameraId)?.GetFrameForGreed(GetCurrentGridType());
            if (frameData == null)
            {
                return false;
            }

            previewFrame = new RawFrame(new ByteDataChunk(frameData), "mjpeg", DateTime.Now, DateTime.Now);
            return true;
        }

        /// <summary>
        /// Frames are stored and looked up per grid type from the application view, so a preview
        /// saved under one grid type is missing under another.
        /// </summary>
        private Greed GetCurrentGridType() => ApplicationManager.View.GreedView;

        private void Initialize()
        {
            _cameras = new List<ActiveCamera>();
            _lastReceivedFrames = new Dictionary<Guid, RawFrame>();
            _lastFrameStorage = new LastFrameStorage();
            _lastFrameStorage.LoadFrames();

            _fetchFramesTimer = new System.Timers.Timer(1000.0f / Fps);
            _fetchFramesTimer.Elapsed += (sender, args) => { FetchFrames(); };
        }

        private void RaiseFramesReceived(MultipitureFramesEventArgs e)
        {
            FramesReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Cameras that return a frame go into the result and replace their entry in
        /// _lastReceivedFrames; cameras that return none have their silence checked instead.
        /// </summary>
        private Dictionary<Guid, RawFrame> CreateFramesDictionary()
        {
            var result = new Dictionary<Guid, RawFrame>();

            foreach (var camera in _cameras)
            {
                var id = camera.Id;
                var frame = camera.GetRawFrame(0);
                if (frame != null)
                {
                    // в случае успеха - помещаем кадр в результирующий словарь и добавляем кадр в словарь последних кадров
                    result.Add(id, frame);
                    AddFrameToLastFramesDictionary(id, frame);
                }
                // иначе проверяем время отображения последнего кадра для камеры 
                else
                {
                    CheckLastReceivedFrameTimestamp(camera);
                }
            }

            return result;
        }

        private void AddFrameToLastFramesDictionary(Guid cameraId, RawFrame frame)
        {
            if (_lastReceivedFrames.ContainsKey(cameraId))
            {
                _lastReceivedFrames[cameraId] = frame;
            }
            else
            {
                _lastReceivedFrames.Add(cameraId, frame);
            }
        }

        /// <summary>
        /// LastDrawnFrameTime is compared with UtcNow using a strict greater-than, so 12 s raises
        /// waiting, 25 s raises lost and exactly 8 s raises nothing. Each silent poll raises the
        /// event again.
        /// </summary>
        private void CheckLastReceivedFrameTimestamp(ActiveCamera camera)
        {
            var frameTimestamp = camera.LastDrawnFrameTime;

            var difference = (DateTime.UtcNow - frameTimestamp).TotalSeconds;

            if (difference > LostConnectionTimeoutSec)
            {
                RaiseLostConnectionTimeoutElapsed(new LostConnectionEventArgs(camera.Id));
            }
            else if (difference > WaitingForFrameTimeoutSec)
            {
                RaiseWaitingFrameTimeoutElapsed(new WaitingConnectionEventArgs(camera.Id));
            }
        }

        /// <summary>
        /// Events are raised inside the lock, so handlers run on the timer thread while StartCamera
        /// and StopCamera wait. Exceptions, including those thrown by handlers, are logged instead
        /// of escaping the timer.
        /// </summary>
        private void FetchFrames()
        {
            try
            {
                lock (_lockObj)
                {
                    var frames = CreateFramesDictionary();
                    if (frames.Any())
                    {
                        RaiseFramesReceived(new MultipitureFramesEventArgs(frames));
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationManager.Log?.LogError(e, "5A1EBE1B-AE48-4CA7-B14C-2960834CE0C3", "Получение кадров в мультикартинке", false);
            }
        }

        private void RaiseWaitingFrameTimeoutElapsed(WaitingConnectionEventArgs e)
        {
            WaitingFrameTimeoutElapsed?.Invoke(this, e);
        }

        private void RaiseLostConnectionTimeoutElapsed(LostConnectionEventArgs e)
        {
            LostConnectionTimeoutElapsed?.Invoke(this, e);
        }

        private void RaiseNoAuthorizationDetected(Guid channelId)
        {
            NoAuthorizationDetected?.Invoke(this, channelId);
        }
    }
}
