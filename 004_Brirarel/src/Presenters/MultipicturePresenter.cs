/*
 * Presenter for the multi-camera grid screen. It keeps the current grid, a UserView whose Dict
 * maps cell positions to camera ids, along with the servers config. It forwards model events
 * (frames, load and connection timeouts, missing authorization) to the view. It also edits the
 * grid when a camera is replaced, removed or swapped, and saves the grid through the views
 * repository. The constructor picks the last shown grid if it still exists, otherwise the first
 * one, and remembers that choice. ChangeGrid only shows the grid and cached previews; streaming
 * starts with StartCameras, which OnChangeCamera calls itself after an edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;
using Core.Helpers.Servers;
using Brirarel.Controllers;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Storage;
using Manager;

namespace Brirarel.Presenters
{
    public class MultipicturePresenter
    {
        private UserView _currentGrid;
        private MultipleServersConfig _config;

        private readonly IMultipictureView _view;
        private readonly MultipictureModel _model;
        private readonly ServersRepository _serversRepository;
        private readonly IRepository<UserView> _viewsRepository;
        private readonly IApplicationConfigProvider _configProvider;

        public MultipicturePresenter(IMultipictureView view, MultipictureModel model,
                                     MultipleServersConfig config, ServersRepository serversRepository,
                                     IRepository<UserView> viewsRepository,
                                     IApplicationConfigProvider configProvider)
        {
            _view = view;
            _model = model;
            _model.FramesReceived += OnFramesReceived;
            // Timeout and authorization events only switch the affected cell's indicator in the
            // view.
            _model.WaitingFrameTimeoutElapsed += (sender, args) => { _view.ShowLoadIndicator(args.CameraId); };
            _model.LostConnectionTimeoutElapsed += (sender, args) => { _view.ShowNoConnectionIndicator(args.CameraId); };
            _model.NoAuthorizationDetected += (sender, cameraId) => { _view.ShowNoAutorizationMessage(cameraId); };

            _config = config;
            _serversRepository = serversRepository;
            _viewsRepository = viewsRepository;
            _configProvider = configProvider;

            var views = _config.GetViews().OfType<UserView>().ToList();

            var lastShownGridId = _configProvider.GetLastShownViewId();
            // The config must contain at least one UserView, otherwise indexing the empty list
            // throws.
            _currentGrid = views[0];
            if (lastShownGridId != Guid.Empty)
            {
                var lastShownView = views.Find(v => v.Id == lastShownGridId);
                if (lastShownView != null)
                {
                    _currentGrid = lastShownView;
                }
            }
            // Saved even when the fallback was used, so a stored id that no longer exists is
            // replaced by a valid one.
            _configProvider.SaveLastShownViewId(_currentGrid.Id);
        }

        public UserView CurrentGrid => _currentGrid;

        /// <summary>
        /// The main server, or null when the config's main server is not a Server.
        /// </summary>
        public Server CurrentServer => _config.MainServer as Server;

        /// <summary>
        /// Guid.Empty redisplays the current grid. Choosing the current grid again reloads the
        /// config from the repository and fetches that grid again by id, picking up changes saved
        /// elsewhere. Any other id switches to that grid and remembers it. First throws if the id
        /// is not in the config.
        /// </summary>
        public void ChangeGrid(Guid gridId)
        {
            if (gridId == Guid.Empty)
            {
                _view.ShowGrid(_currentGrid);
            }
            else
            {
                var newGrid = _config.GetViews().OfType<UserView>().First(view => view.Id == gridId);
                if (newGrid.Id == _currentGrid.Id)
                {
                    _config = _serversRepository.GetMultipleServersConfig();
                    _currentGrid = _config.GetViews().OfType<UserView>().First(view => view.Id == _currentGrid.Id);
                    _view.ShowGrid(_currentGrid);
                }
                else
                {
                    _currentGrid = newGrid;
                    _configProvider.SaveLastShownViewId(_currentGrid.Id);
                    _view.ShowGrid(newGrid);
                }
            }

            // A preview is drawn only for cameras the model already holds one for.
            foreach (var cameraId in _currentGrid.Dict.Select(pair => pair.Value))
            {
                ShowPreview(cameraId);
            }

            _view.SetTitle(CurrentGrid.Name, CurrentGrid.IsServerView);
        }

        /// <summary>
        /// Returns null when the camera is not among the current config's channels.
        /// </summary>
        public Camera GetCameraByIdOrNull(Guid cameraId)
        {
            return _config.GetChannels().OfType<Camera>().FirstOrDefault(camera => camera.Id == cameraId);
        }

        public void StartCameras()
        {
            // Keyed by camera id, so a camera placed in two cells becomes one key with two sizes.
            // The view is asked for a size once per occupied cell.
            var cameras = _currentGrid.Dict.Select(pair => pair.Value).ToLookup(
                guid => guid,
                guid => _view.GetCellSize(guid));
            _model.StartCameras(cameras);
        }
        public void ShowPreview(Guid cameraId)
        {
            if (_model.TryGetPreviewForChannel(cameraId, out var preview))
            {
                _view.ShowPreview(cameraId, preview);
            }
        }

        public void SaveLastFrames()
        {
            _model.SaveLastFrames();
        }

        public void StopCameras()
        {
            _model.StopCameras();
        }

        /// <summary>
        /// Guid.Empty clears the cell and any other id places that camera there; either way the
        /// grid is saved and all of its cameras are restarted.
        /// </summary>
        public void OnChangeCamera(int cellPosition, Guid newCameraId)
        {
            if (newCameraId == Guid.Empty)
            {
                HideCamera(cellPosition);
            }
            else
            {
                ReplaceCamera(cellPosition, newCameraId);
            }
            _viewsRepository.Save(_currentGrid);
            StartCameras();
        }

        /// <summary>
        /// If neither cell holds a camera, nothing changes and nothing is saved. Two filled cells
        /// exchange ids, and a single filled cell moves its camera into the empty one. Example:
        /// with {1: A, 2: B}, swapping 1 and 2 gives {1: B, 2: A}; with {1: A}, swapping 1 and 4
        /// gives {4: A}.
        /// </summary>
        public async void OnCellsSwapped(int firstCellPosition, int secondCellPosition)
        {
            var dict = _currentGrid.Dict;
            var containsFirst = dict.ContainsKey(firstCellPosition);
            var containsSecond = dict.ContainsKey(secondCellPosition);
            if (!(containsFirst || containsSecond))
            {
                return;
            }
            if (containsFirst && containsSecond)
            {
                var firstCamera = dict[firstCellPosition];
                var secondCamera = dict[secondCellPosition];

                dict[firstCellPosition] = secondCamera;
                dict[secondCellPosition] = firstCamera;
            }
            else if (containsFirst)
            {
                SwapWithEmptyCell(firstCellPosition, secondCellPosition);
            }
            else
            {
                SwapWithEmptyCell(secondCellPosition, firstCellPosition);
            }
            await _viewsRepository.SaveAsync(_currentGrid);
        }

        public void UserChangeScreenOrientation()
        {
            _view.ShowGrid(_currentGrid);
        }

        /// <summary>
        /// Only the config is replaced; the current grid object stays as it was until ChangeGrid
        /// reloads it.
        /// </summary>
        public void SetConnectedServer(MultipleServersConfig config)
        {
            _config = config;
        }
        /// <summary>
        /// The first argument is the filled cell and the second the empty one; Add would throw if
        /// the target already had an entry, which the caller has ruled out.
        /// </summary>
        private void SwapWithEmptyCell(int newPositionOfSwappingCell, int emptyCellPosition)
        {
            var dict = _currentGrid.Dict;
            var cameraId = dict[newPositionOfSwappingCell];
            dict.Remove(newPositionOfSwappingCell);
            dict.Add(emptyCellPosition, cameraId);
        }
        private void HideCamera(int cellPosition)
        {
            _currentGrid.Dict.Remove(cellPosition);
            _view?.HideCell(cellPosition);
            _view?.SetCellId(cellPosition, Guid.Empty);
        }

        private void ReplaceCamera(int position, Guid newCameraId)
        {
            // First throws when the id is not among the config's cameras, before the view or the
            // grid is touched.
            var channel = _config.GetChannels().OfType<Camera>().First(cam => cam.Id == newCameraId);

            _view?.SetCellTitle(position, channel.Name);
            _view?.SetCellId(position, newCameraId);
            _view?.ShowLoadIndicator(newCameraId);

            var dict = _currentGrid.Dict;
            // Adds an entry for an empty cell and overwrites the entry for an occupied one.
            if (!dict.ContainsKey(position))
            {
                dict.Add(position, newCameraId);
            }
            else
            {
                dict[position] = newCameraId;
            }

            _view?.ShowLoadIndicator(position);
        }

        private void OnFramesReceived(object sender, MultipitureFramesEventArgs multipitureFramesEventArgs)
        {
            var frames = multipitureFramesEventArgs.Frames;
            _view.ShowFrames(frames);
        }
    }
}
