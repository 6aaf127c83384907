/*
 * Presents the scrollable grid of camera pictures on Android, choosing which user grid to show and
 * remembering that choice. The constructor picks the grid remembered by the config provider, falls
 * back to the first user grid, and writes the choice back at once. ChangeGrid either switches to
 * another grid and remembers it, or, when the shown grid is picked again, reloads the config from
 * the repository. In every case it then hands the grid id to the base presenter and refreshes the
 * view's grid and title.
 */
using System;
using System.Linq;
using Android.Graphics;
using Core.Helpers.Cache;
using Core.Helpers.Helpers;
using Core.Helpers.Logger;
using Core.Helpers.ScrollableMultipicture;
using Core.Helpers.Servers;
using Brirarel.Interfaces;
using Brirarel.Presenters;
using Brirarel.Storage;
using Manager;

namespace Brirarel.Presenters
{
    public class AndroidScrollableMultipicturePresenter :
        ScrollableMultipicturePresenter<Bitmap>
    {
        private readonly IApplicationConfigProvider _configProvider;
        private readonly ServersRepository _serversRepository;
        private readonly IScrollableMultipictureView<Bitmap> _view;
        private MultipleServersConfig _config;
        private UserView _currentGrid;

        public AndroidScrollableMultipicturePresenter(
            ScrollingStateFramesReceiver<Bitmap> framesReceiverForScrollingState,
            IScrollableMultipictureFramesReceiver<Bitmap> frameReceiverForIdleState,
            IScrollableMultipictureView<Bitmap> multipictureView,
            IImageCache<Bitmap> cache,
            MultipleServersConfig config,
            Guid viewId,
            ILogger logger,
            ServersRepository serversRepository,
            IApplicationConfigProvider configProvider,
            int fpsInIdleState)
            : base(framesReceiverForScrollingState, frameReceiverForIdleState, multipictureView, cache, config, viewId, logger, fpsInIdleState)
        {
            _config = config;
            _serversRepository = serversRepository;
            _configProvider = configProvider;
            _view = multipictureView;
            // At least one UserView must exist, because indexing an empty list at 0 throws before
            // any saved id is checked.
            var availableGrids = _config.GetViews().OfType<UserView>().ToList();
            var lastShownGridId = _configProvider.GetLastShownViewId();
            _currentGrid = availableGrids[0];
            // An empty saved id, or one no longer in the config, leaves the first grid; for
            // example, a deleted grid falls back to availableGrids[0].
            if (lastShownGridId != Guid.Empty)
            {
                var savedGrid = availableGrids.Find(v => v.Id == lastShownGridId);
                if (savedGrid != null)
                {
                    _currentGrid = savedGrid;
                }
            }

            // Saved even when unchanged, so a stale stored id is replaced by the grid actually
            // shown.
            _configProvider.SaveLastShownViewId(_currentGrid.Id);
        }

        public override void ChangeGrid(Guid gridId)
        {
            if (gridId != Guid.Empty)
            {
                // First throws if the id matches no user grid in the current config.
                var gridWithId = _config.GetViews().OfType<UserView>().First(view => view.Id == gridId);
                if (gridWithId == _currentGrid)
                {
                    // Picking the shown grid again reloads the stored config and finds the grid
                    // again there, matched against the old grid's Id, so edits saved elsewhere
                    // show up.
                    _config = _serversRepository.GetMultipleServersConfig();
                    _currentGrid = _config.GetViews().OfType<UserView>().First(view => view.ViewId == _currentGrid.Id);
                }
                else
                {
                    _currentGrid = gridWithId;
                    _configProvider.SaveLastShownViewId(_currentGrid.Id);
                }
            }

            // An empty id also reaches this point, which just redraws the current grid.
            base.ChangeGrid(_currentGrid.Id);
            _view.ReloadGrid();
            _view.SetTitle(_currentGrid.Name, _currentGrid.IsServerView);
        }

        /// <summary>
        /// Persists the base presenter's Config through the repository.
        /// </summary>
        protected override void SaveView()
        {
            _serversRepository.SaveMultipleServersConfig(Config);
        }
    }
}
