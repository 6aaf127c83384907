/*
 * Drives live previews for the visible grid cells. Start stores the server config, cameras and
 * fps, opens a frame provider for each visible cell and launches a loop. Each pass of the loop
 * takes the newest raw frame from every provider, turns it into an image and raises FrameReceived
 * with the cell index. UpdateVisibleInterval adds and removes providers as the view scrolls, and
 * Stop cancels the loop and closes all providers. The provider map and the run state are shared
 * between the caller and the loop and are touched only under _lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Helpers;
using Common.Util;
using Core.Helpers.Helpers;
using Core.Helpers.Logger;
using Core.Helpers.ScrollableMultipicture;
using Core.Helpers.Servers;
using Core.Helpers.Util;

namespace Brirarel.Cache
{
    /// <summary>
    /// While the grid stands still, each visible cell gets a live MJPEG stream at its own size; the
    /// newest frame of every stream is taken fps times a second and raised as an image.
    /// </summary>
    public class IdlingStateFrameReceiver<TImage> : IScrollableMultipictureFramesReceiver<TImage>
    {
        private readonly ILogger _logger;
        private readonly IScrollableMultipictureView<TImage> _multipictureView;
        private readonly IRawFrameProviderFactory _frameProviderFactory;
        private readonly IImageFactory<TImage> _imageFactory;
        /// <summary>
        /// Maps a cell index to its open frame provider; only cells in the visible interval have an
        /// entry.
        /// </summary>
        private readonly Dictionary<int, IRawFrameProvider> _frameProviders = new Dictionary<int, IRawFrameProvider>();
        private readonly object _lock = new object();

        /// <summary>
        /// Null before the first Start. A source that is not cancelled means running; after Stop a
        /// new Start creates a fresh source.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private MultipleServersConfig _multipleServersConfig;
        private List<ICamera> _cameras = new List<ICamera>();
        private int _fps;
        private int _firstVisibleIndex;
        private int _lastVisibleIndex;

        public IdlingStateFrameReceiver(ILogger logger, IScrollableMultipictureView<TImage> multipictureView,
            IRawFrameProviderFactory frameProviderFactory, IImageFactory<TImage> imageFactory)
        {
            _logger = logger;
            _multipictureView = multipictureView;
            _frameProviderFactory = frameProviderFactory;
            _imageFactory = imageFactory;
        }

        public event EventHandler<FrameReceivedEventArgs<TImage>> FrameReceived;

        public void UpdateVisibleInterval(int firstVisibleIndex, int lastVisibleIndex)
        {
            lock (_lock)
            {
                _firstVisibleIndex = firstVisibleIndex;
                _lastVisibleIndex = lastVisibleIndex;
                // Providers change only while running. Otherwise the interval is just stored, and
                // the next Start uses it.
                if (_cancellationTokenSource?.IsCancellationRequested == false)
                {
                    UpdateFrameProviders();
                }
            }
        }

        public void Start(MultipleServersConfig multipleServersConfig, IEnumerable<ICamera> cameras, int fps)
        {
            CancellationToken token;
            lock (_lock)
            {
                // A second Start while running returns without touching cameras, fps or providers.
                if (_cancellationTokenSource?.IsCancellationRequested == false)
                {
                    return;
                }

                _multipleServersConfig = multipleServersConfig;
                _cameras = cameras.ToList();
                _fps = fps;
                _cancellationTokenSource = new CancellationTokenSource();
                // The token is captured under the lock, so the loop keeps its own token even if a
                // later Start replaces the source.
                token = _cancellationTokenSource.Token;
                UpdateFrameProviders();
            }

            // Passing the token to Task.Run means a token already cancelled by Stop prevents the
            // loop from starting at all.
            Task.Run(async () =>
            {
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        RaiseNewFrames(token);
                        // The period is integer milliseconds, for example fps 5 gives 200 ms. Stop
                        // during the delay throws TaskCanceledException, which is caught silently
                        // below.
                        await Task.Delay(1000 / _fps, token);
                    }
                }
                catch (TaskCanceledException)
                {
                }
                catch (Exception ex)
                {
                    // Any other exception is logged and ends the loop; the providers stay open
                    // until Stop closes them.
                    _logger.LogError(ex, "5B0E3C1D-2F4A-4C69-9D7E-6A1B8C2D3E4F", "Error while receiving idle state frames");
                }
            }, token);
        }

        public void Stop()
        {
            lock (_lock)
            {
                // Cancelling first makes RaiseNewFrames skip frames from its snapshot, which may
                // still hold providers stopped here. The cancelled source also lets the next Start
                // proceed.
                _cancellationTokenSource?.Cancel();
                foreach (var frameProvider in _frameProviders.Values)
                {
                    frameProvider.StopReceivingFrames();
                }
                _frameProviders.Clear();
            }
        }

        private void UpdateFrameProviders()
        {
            // Keys are copied with ToList because removing entries while enumerating the
            // dictionary's keys would throw.
            foreach (var index in _frameProviders.Keys.Where(i => i < _firstVisibleIndex || i > _lastVisibleIndex).ToList())
            {
                _frameProviders[index].StopReceivingFrames();
                _frameProviders.Remove(index);
            }

            // The interval is clamped to 0 and to the camera count: first -2, last 5 with 4
            // cameras opens indices 0 to 3. Indices that already have a provider are kept as they
            // are.
            for (var index = Math.Max(_firstVisibleIndex, 0); index <= _lastVisibleIndex && index < _cameras.Count; index++)
            {
                if (_frameProviders.ContainsKey(index))
                {
                    continue;
                }

                try
                {
                    // If starting fails, the provider is not added, so the index is tried again on
                    // the next update.
                    var frameProvider = _frameProviderFactory.CreateRawFrameProvider();
                    frameProvider.StartReceivingFrames(CreateConnectionParams(_cameras[index], _multipictureView.GetCellSize(index)));
                    _frameProviders.Add(index, frameProvider);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "0C7D2E94-8B1F-4E3A-A6D5-3F9B7C1E2D80", "Error while starting idle state frames");
                }
            }
        }

        private ChannelConnectionParams CreateConnectionParams(ICamera camera, Size cellSize)
        {
            // The server is looked up by camera id. Each connection gets a new Guid and requests
            // the secondary stream as MJPEG at the cell's size and fps, with audio off.
            var server = _multipleServersConfig.GetServerForChannel(camera.CameraId);
            var serverParams = new ServerConnectionParams(server.IpAddress, server.User, server.PasswordHash,
                Guid.NewGuid(), server.IsActiveDirectoryUser);
            var videoParams = new VideoPlayingParams(StreamType.Secondary, VideoStreamFormat.Mjpeg,
                new CustomSize(cellSize.Width, cellSize.Height), _fps, RotationMode.Original);
            return new ChannelConnectionParams(new ChannePlayingParams(camera.CameraId, VideoModeTypes.Multipicture),
                serverParams, videoParams, new AudioPlayingParams(false));
        }

        private void RaiseNewFrames(CancellationToken token)
        {
            List<KeyValuePair<int, IRawFrameProvider>> frameProviders;
            lock (_lock)
            {
                // Copying the map under the lock lets GetRawFrame and image building run outside
                // the lock while UpdateVisibleInterval changes the map.
                frameProviders = _frameProviders.ToList();
            }

            foreach (var pair in frameProviders)
            {
                var frame = pair.Value.GetRawFrame();
                // The token is checked after GetRawFrame, so a frame fetched as Stop runs is not
                // raised.
                if (frame == null || token.IsCancellationRequested)
                {
                    continue;
                }

                // The frame is a slice of a larger buffer starting at BeginOffset, while the
                // factory takes a whole array, so just the frame's bytes are copied into one sized
                // to them.
                var data = new byte[frame.Data.Length];
                Array.Copy(frame.Data.Buffer, frame.Data.BeginOffset, data, 0, data.Length);
                var image = _imageFactory.CreateImage(data);
                if (image != null)
                {
                    // Raised on the loop's worker thread, tagged with the cell index; a null image
                    // from the factory is skipped.
                    FrameReceived?.Invoke(this, new FrameReceivedEventArgs<TImage>(pair.Key, image));
                }
            }
        }
    }
}
