/*
 * Polls single JPEG-style frames for the visible cells of the grid. Start launches a background
 * loop that, every 1000/fps milliseconds, starts a download task for each visible index that has
 * none in progress, and FramesDownloadTasks tracks them by index. Each task resolves the camera
 * and its server, requests one frame sized to the cell, drops its index from the map and raises
 * FrameReceived, unless the run was cancelled. UpdateVisibleInterval changes which indexes the
 * next tick covers, and Stop cancels the run and forgets pending tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Helpers;
using Core.Helpers.Cache;
using Core.Helpers.Helpers;
using Core.Helpers.Logger;
using Core.Helpers.Servers;

namespace Core.Helpers.ScrollableMultipicture
{
    public abstract class ScrollingStateFramesReceiver<TImage> : IScrollableMultipictureFramesReceiver<TImage>
    {
        /// <summary>
        /// Keyed by cell index, so each index has at most one download in progress. Subclasses
        /// supply the instance, and each finished or failed task removes its own key.
        /// </summary>
        protected IDictionary<int, Task> FramesDownloadTasks;

        private CancellationTokenSource _cancellationTokenSource;

        private int _currentFirstVisibleIndex;

        private int _currentLastVisibleIndex;

        private IEnumerable<ICamera> _cameras;

        private MultipleServersConfig _multipleServersConfig;

        private readonly IScrollableMultipictureView<TImage> _multipictureView;

        private readonly IImageLoader<TImage> _imageLoader;

        private readonly ILogger _logger;

        private int _fps;

        protected ScrollingStateFramesReceiver(
            ILogger logger, 
            IImageLoader<TImage> imageLoader,
            IScrollableMultipictureView<TImage> multipictureView)
        {
            _logger = logger;
            _imageLoader = imageLoader;
            _multipictureView = multipictureView;
        }

        public event EventHandler<FrameReceivedEventArgs<TImage>> FrameReceived;

        public void Start(MultipleServersConfig multipleServersConfig, IEnumerable<ICamera> cameras, int fps)
        {
            // Returns if a run is already active. After Stop the source is cancelled, so the next
            // Start begins a fresh loop with the new cameras and rate.
            if (_cancellationTokenSource?.IsCancellationRequested == false)
            {
                return;
            }

            _fps = fps;
            _cameras = cameras;
            _multipleServersConfig = multipleServersConfig;
            _cancellationTokenSource = new CancellationTokenSource();
            Task.Run(async () =>
            {
                try
                {
                    while (!_cancellationTokenSource.IsCancellationRequested)
                    {
                        var currentToken = _cancellationTokenSource.Token;
                        CreateImageDownloadTasks(currentToken);
                        // With fps 1 the wait is 1000 ms, and with fps 4 it is 250 ms. The fps
                        // must be positive, since zero throws here and the catch below logs it and
                        // ends the loop.
                        var delay = 1000 / _fps;
                        await Task.Delay(delay, currentToken);
                    }
                }
                catch (TaskCanceledException)
                {
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "D5BFB88A-FCC6-4272-B73E-81A43464019D", "Error while loading frames");
                }
            }, _cancellationTokenSource.Token);

        }

        public void Stop()
        {
            _cancellationTokenSource?.Cancel();
            // Pending tasks are forgotten so the next Start requests every visible index again.
            // Tasks still running see the cancelled token and raise no event.
            FramesDownloadTasks.Clear();
        }

        public void UpdateVisibleInterval(int firstVisibleIndex, int lastVisibleIndex)
        {
            _currentFirstVisibleIndex = firstVisibleIndex;
            _currentLastVisibleIndex = lastVisibleIndex;
        }

        private void CreateImageDownloadTasks(CancellationToken token)
        {
            // Indexes run from first to last inclusive. For example, first 2 and last 5 give at
            // most four downloads per tick.
            for (var i = _currentFirstVisibleIndex; i <= _currentLastVisibleIndex; i++)
            {
                if (FramesDownloadTasks.ContainsKey(i))
                {
                    continue;
                }

                var task = StartImageDownloadTask(i, token);
                FramesDownloadTasks.Add(i, task);
            }
        }

        private Task StartImageDownloadTask(int cameraIndex, CancellationToken token)
        {
            return Task.Run(async () =>
            {
                try
                {
                    // The index is a position in the camera list given to Start, the same order
                    // the presenter uses for its cells.
                    var camera = _cameras.ElementAt(cameraIndex);
                    var server = _multipleServersConfig.GetServerForChannel(camera.CameraId);
                    var size = _multipictureView.GetCellSize(cameraIndex);

                    // Each request gets a new Guid in its connection parameters.
                    var serverConnectionParams = new ServerConnectionParams(server.IpAddress, server.User,
                        server.PasswordHash, Guid.NewGuid(), server.IsActiveDirectoryUser);
                    var imageRequestUrl = CreateOneFrameRequestUrl(serverConnectionParams, camera.CameraId, size);
                    var imageWrapper = await _imageLoader.LoadImageAsync(imageRequestUrl, serverConnectionParams);

                    // The key is removed before the cancellation check, so the index can be
                    // requested on the next tick whether or not the frame is used.
                    FramesDownloadTasks.Remove(cameraIndex);
                    if (token.IsCancellationRequested || imageWrapper == null)
                    {
                        return;
                    }

                    RaiseFrameReceived(cameraIndex, imageWrapper);
                }
                catch (Exception ex)
                {
                    // A failed download is forgotten too, so the index is requested again.
                    FramesDownloadTasks.Remove(cameraIndex);
                    _logger.LogError(ex, "84D976B2-C934-413E-9768-4C28A13DB439", "Error while loading frames");
                }
            }, token);
        }

        private string CreateOneFrameRequestUrl(ServerConnectionParams serverConnectionParams, Guid cameraId, Size frameSize)
        {
            var userType = serverConnectionParams.GetUserType();
            // The URL has the form server URL +
            // "/mobile?&resolutionx=320&resolutiony=240&channelid=<id>&usertype=<type>&oneframeonly=true"
            // for a 320 by 240 cell.
            return serverConnectionParams.Url + "/mobile?" +
                   $"&resolutionx={frameSize.Width}" +
                   $"&resolutiony={frameSize.Height}" +
                   $"&channelid={cameraId}" +
                   $"&usertype={userType}" +
                   "&oneframeonly=true";
        }

        private void RaiseFrameReceived(int cameraIndex, IImageWrapper<TImage> imageWrapper)
        {
            // Raised on the download task's thread, not the caller's.
            var eventArgs = new FrameReceivedEventArgs<TImage>(cameraIndex, imageWrapper);
            FrameReceived?.Invoke(this, eventArgs);
        }
    }
}
