/*
 * Drives a scrolling grid of camera previews for one saved view. The cell positions of the view
 * are resolved against the config's channels into a sorted map, and its order defines the cell
 * indexes used by both frame receivers and by the cells. While the user scrolls, the scrolling
 * receiver polls visible cells at 1 fps. When the delay checker reports a pause, that receiver
 * stops and the idle receiver runs at the configured rate. Every received frame is shown if its
 * cell is visible and is always put in the image cache. That cache fills cells as they appear and
 * supplies fullscreen previews, and it is synchronized on load, grid change and stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;
using Common.Util;
using Core.Helpers.Cache;
using Core.Helpers.Helpers;
using Core.Helpers.Logger;
using Core.Helpers.Servers;
using Core.Helpers.Util;

namespace Core.Helpers.ScrollableMultipicture
{
    public abstract class ScrollableMultipicturePresenter<TImage>
    {
        private const int FpsInScrollingState = 1;

        /// <summary>
        /// Scale used for the cached image shown when a cell is first initialized. Live frames are
        /// shown unscaled.
        /// </summary>
        private const double PreviewScaleFactor = 0.2;

        protected IView _view;

        protected MultipleServersConfig Config;

        private readonly IScrollableMultipictureView<TImage> _multipictureView;

        private readonly IImageCache<TImage> _cache;

        private readonly ILogger _logger;

        private readonly int _fpsInIdleState;

        private readonly IScrollableMultipictureFramesReceiver<TImage> _framesReceiverForScrollingState;

        private readonly IScrollableMultipictureFramesReceiver<TImage> _framesReceiverForIdleState;

        private int _currentFirstVisibleIndex;

        private int _currentLastVisibleIndex;

        private readonly DelayChecker _delayChecker;

        /// <summary>
        /// Maps view positions to resolved cameras, in key order. It is rebuilt before each use, so
        /// indexes stay aligned with the camera list last given to a receiver.
        /// </summary>
        private SortedDictionary<int, ICamera> _camerasWithPositions;

        protected ScrollableMultipicturePresenter(
            IScrollableMultipictureFramesReceiver<TImage> framesReceiverForScrollingState,
            IScrollableMultipictureFramesReceiver<TImage> framesReceiverForIdleState,
            IScrollableMultipictureView<TImage> multipictureView,
            IImageCache<TImage> cache, 
            MultipleServersConfig config,
            Guid viewId,
            ILogger logger, 
            int fpsInIdleState)
        {
            Config = config;
            _framesReceiverForScrollingState = framesReceiverForScrollingState;
            _framesReceiverForIdleState = framesReceiverForIdleState;
            _multipictureView = multipictureView;
            _cache = cache;
            _logger = logger;
            _fpsInIdleState = fpsInIdleState;

            // An unknown view id leaves the view null. Then CamerasCount is 0 and
            // StartReceivingFrames does nothing.
            _view = config.GetViews().FirstOrDefault(v => v.ViewId == viewId);

            // Both receivers feed one handler, so frames from either state reach the view and the
            // cache the same way.
            _framesReceiverForScrollingState.FrameReceived += OnFrameReceived;
            _framesReceiverForIdleState.FrameReceived += OnFrameReceived;

            // The delay checker is fed by each UpdateVisibleItemsInterval call and raises
            // OnDelayIntervalExceeded, which switches to the idle receiver.
            _delayChecker = new DelayChecker(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(4), _logger);
            _delayChecker.DelayIntervalExceeded += OnDelayIntervalExceeded;
            _camerasWithPositions = GetCamerasWithPositionsOfCurrentView();
            try
            {
                cache.Synchronize(DualRamDiskCacheSynchronizationStrategy.RewriteRamData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "26254DB5-ADD6-4417-A7FD-50D2C17E2E46", "Error while updating cache data");
            }
        }

        public int CamerasCount => _view?.Cameras?.Count ?? 0;

        /// <summary>
        /// Views that come from the server report as non-editable. With no view loaded, the answer
        /// is false.
        /// </summary>
        public bool IsViewNonEditable()
        {
            if (_view == null)
            {
                return false;
            }
            return _view.IsServerView;
        }

        protected abstract void SaveView();

        public virtual void ChangeGrid(Guid gridId)
        {
            try
            {
                _cache.Synchronize(DualRamDiskCacheSynchronizationStrategy.RewriteRamData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ABF8F774-DB08-480B-B964-B4379E9754E5", "Error while updating cache data");
            }
            _view = Config.GetViews().FirstOrDefault(v => v.ViewId == gridId);
        }

        public void UpdateVisibleItemsInterval(int firstVisibleIndex, int lastVisibleIndex)
        {
            // The checker is updated even when the interval has not changed, so repeated scroll
            // callbacks keep the idle switch postponed.
            _delayChecker.Update();
            if (_currentFirstVisibleIndex == firstVisibleIndex && _currentLastVisibleIndex == lastVisibleIndex)
            {
                return;
            }

            _currentFirstVisibleIndex = firstVisibleIndex;
            _currentLastVisibleIndex = lastVisibleIndex;

            // Scrolling again stops the idle receiver, so the two receivers do not fetch the same
            // cells at once; it starts again on the next pause.
            _framesReceiverForIdleState.Stop();

            _framesReceiverForIdleState.UpdateVisibleInterval(firstVisibleIndex, lastVisibleIndex);
            _framesReceiverForScrollingState.UpdateVisibleInterval(firstVisibleIndex, lastVisibleIndex);

            StartFrameReceiverForScrollingState();
        }

        private void StartFrameReceiverForScrollingState()
        {
            _camerasWithPositions = GetCamerasWithPositionsOfCurrentView();
            var cameras = _camerasWithPositions.Values.ToList();
            // Passes cameras in sorted key order. The receiver addresses them by position, the
            // same indexes OnFrameReceived uses with ElementAt.
            _framesReceiverForScrollingState.Start(Config, cameras, FpsInScrollingState);
        }

        private void OnDelayIntervalExceeded()
        {
            _framesReceiverForScrollingState.Stop();
            _camerasWithPositions = GetCamerasWithPositionsOfCurrentView();
            var cameras = _camerasWithPositions.Values.ToList();
            _framesReceiverForIdleState.Start(Config, cameras, _fpsInIdleState);
        }

        private void OnFrameReceived(object sender, FrameReceivedEventArgs<TImage> frameReceivedEventArgs)
        {
            var cameraIndex = frameReceivedEventArgs.Index;
            // The index is a position in the sorted map, not a view key. For example, with
            // resolved keys {0, 5}, index 1 means the camera at key 5.
            var cameraId = _camerasWithPositions.ElementAt(cameraIndex).Value.CameraId;
            var imageWrapper = frameReceivedEventArgs.Frame;

            ShowImageIfPossible(cameraIndex, imageWrapper);

            // Frames outside the visible range are still cached, so they can fill cells later.
            _cache.Put(cameraId.ToString(), imageWrapper);
        }

        /// <summary>
        /// Cameras whose id is missing from the config's channels are dropped. For example, view
        /// {0: A, 2: B, 5: C} with B unknown gives {0: A, 5: C}, so C occupies cell 1.
        /// </summary>
        private SortedDictionary<int, ICamera> GetCamerasWithPositionsOfCurrentView()
        {
            var cameras = _view?.Cameras ?? new Dictionary<int, Guid>();
            var camerasWithPositions = new SortedDictionary<int, ICamera>();
            foreach (var pair in cameras)
            {
                var camera = Config.GetChannels().FirstOrDefault(c => c.CameraId == pair.Value);
                if (camera != null)
                {
                    camerasWithPositions.Add(pair.Key, camera);
                }
            }

            return camerasWithPositions;
        }

        public void InitializeCell(IScrollableMultipictureCell<TImage> cell, int cellIndex)
        {
            try
            {
                _camerasWithPositions = GetCamerasWithPositionsOfCurrentView();
                // A cell index past the resolved cameras throws here. The catch logs it, and the
                // cell keeps no title or image.
                var camera = _camerasWithPositions.Values.ToList().ElementAt(cellIndex);
                cell.SetTitle(camera.CameraName);
                var imageWrapper = _cache.Get(camera.CameraId.ToString());
                if (imageWrapper == null)
                {
                    return;
                }

                var image = imageWrapper.GetImage(PreviewScaleFactor);
                cell.ShowImage(image);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "A208486D-19B4-4912-AF92-8387B9830E28", "Error during cell initialization");
            }
        }

        private void ShowImageIfPossible(int cameraIndex, IImageWrapper<TImage> imageWrapper)
        {
            // The range is inclusive. With first 2 and last 5, cells 2 to 5 are drawn, and a frame
            // for cell 6 is only cached.
            if (!(cameraIndex >= _currentFirstVisibleIndex && cameraIndex <= _currentLastVisibleIndex))
            {
                return;
            }

            var cellImage = imageWrapper.GetImage();
            if (cellImage == null)
            {
                return;
            }

            _multipictureView.ShowBitmap(cellImage, cameraIndex);
            // The loading indicator is hidden only once a real image has been drawn. A null image
            // leaves it showing.
            _multipictureView.SetLoadingIndicatorVisibility(false, cameraIndex);
        }

        /// <summary>
        /// Only the scrolling receiver starts here. The idle one follows after the first pause the
        /// delay checker reports.
        /// </summary>
        public void StartReceivingFrames()
        {
            if (_view == null)
            {
                return;
            }

            _delayChecker.Start();
            _multipictureView.SetTitle(_view.ViewName, _view.IsServerView);
            StartFrameReceiverForScrollingState();
        }

        public void StopReceivingFrames()
        {
            // Both receivers and the checker are stopped before the cache is written back to disk
            // with UpdateDiskData.
            _framesReceiverForScrollingState.Stop();
            _framesReceiverForIdleState.Stop();
            _delayChecker.Stop();
            try
            {
                _cache.Synchronize(DualRamDiskCacheSynchronizationStrategy.UpdateDiskData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "CFA21738-788B-4E78-A136-F0E7CC70E1B3", "Error while updating cache data");
            }
        }

        public void NavigateToFullscreen(int selectedCellIndex)
        {
            _camerasWithPositions = GetCamerasWithPositionsOfCurrentView();
            var selectedCamera = _camerasWithPositions.Values.ToList().ElementAtOrDefault(selectedCellIndex);
            // A blank cell, whose camera is not among the channels, opens nothing.
            if (selectedCamera == null)
            {
                return;
            }

            // Previews come only from cached images, so cameras with no frame received yet have no
            // preview.
            var previewFrames = CreatePreviews();

            _multipictureView.ShowFullscreenView(selectedCamera.CameraId, VideoModeTypes.FullScreenRT, previewFrames, _view);
        }

        public void ClearCache() => _cache.RemoveAll();

        public void ChangeCamera(int cameraIndex, Guid cameraId)
        {
            StopReceivingFrames();
            // Assumes a loaded view; with no view this line throws. The cell index counts the
            // cameras resolved to a channel first, as in InitializeCell, and the blank cells after
            // them stand for the others, so the map key of the tapped cell is overwritten.
            var cellKeys = GetCamerasWithPositionsOfCurrentView().Keys.Concat(_view.Cameras.Keys.OrderBy(k => k)).Distinct();
            _view.Cameras[cellKeys.ElementAt(cameraIndex)] = cameraId;
            _multipictureView.ReloadCell(cameraIndex);
            // Receiving is stopped while the view is edited. It restarts after the save, with the
            // map rebuilt from the changed view.
            SaveView();
            StartReceivingFrames();
        }

        public Guid GetCurrentViewId() => _view.ViewId;

        /// <summary>
        /// Builds one raw frame per cached camera image, keyed by camera id, stamped with the
        /// current local time and an empty string. Cameras without data are skipped, and an error
        /// on one camera is logged and does not stop the others.
        /// </summary>
        private Dictionary<Guid, RawFrame> CreatePreviews()
        {
            var result = new Dictionary<Guid, RawFrame>();
            _camerasWithPositions = GetCamerasWithPositionsOfCurrentView();
            foreach (var camera in _camerasWithPositions.Values.ToList())
            {
                try
                {
                    var imageWrapper = _cache.Get(camera.CameraId.ToString());
                    if (imageWrapper?.ImageData == null)
                    {
                        continue;
                    }
                    var rawFrame = new RawFrame(new ByteDataChunk(imageWrapper.ImageData), string.Empty, DateTime.Now, DateTime.Now);
                    result[camera.CameraId] = rawFrame;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "84D976B2-C934-413E-9768-4C28A13DB439", "Error while creating preview frames");
                }
            }

            return result;
        }
    }
}
