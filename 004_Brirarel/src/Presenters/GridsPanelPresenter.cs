/*
 * Links the grids side panel view to a list of UserView grids. It fills and opens the panel, turns
 * a selected index into the grid's id for the GridChanged event, and can close the panel
 * automatically two seconds after showing it.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Brirarel.Interfaces;
using Brirarel.Models;
using Manager;

namespace Brirarel.Presenters
{
    public class GridsPanelPresenter
    {
        public event EventHandler<GridChangedEventArgs> GridChanged;

        private readonly IGridsPanelView _view;

        private List<UserView> _grids;

        /// <summary>
        /// A Handler created with no arguments uses the constructing thread's looper, so delayed
        /// closes run on that thread.
        /// </summary>
        private Handler _panelCloseHandler;

        public GridsPanelPresenter(IGridsPanelView view, List<UserView> grids)
        {
            _view = view;
            _grids = grids;
            _panelCloseHandler = new Handler();
        }

        public void OnGridSelected(int index)
        {
            _view.SetCurrentGrid(index);
            // index must be valid for the current list; the event carries the grid's Id, not its
            // position.
            RaiseGridChanged(new GridChangedEventArgs(_grids[index].Id));
        }

        public void SetCurrentGrid(Guid gridId)
        {
            // When no grid has that id, Find returns null, IndexOf returns -1, and the view
            // receives -1.
            _view.SetCurrentGrid(_grids.IndexOf(_grids.Find(view => view.Id == gridId)));
        }

        public void ShowGrids(bool keepGridPanelOpen)
        {
            _view.ShowGrids(_grids);
            _view.ShowPanel();
            if (!keepGridPanelOpen)
            {
                ExecutePanelCloseAfterDelay();
            }
        }

        public void UserChangeGrids(List<UserView> grids)
        {
            // Later index lookups in OnGridSelected use this new list.
            _grids = grids;
            _view.ShowGrids(_grids);
        }

        private void ExecutePanelCloseAfterDelay()
        {
            try
            {
                // Any pending close is cancelled first, so repeated calls restart the two-second
                // countdown instead of closing early.
                _panelCloseHandler.RemoveCallbacksAndMessages(null);
                _panelCloseHandler.PostDelayed(() => { _view.ClosePanel(); }, 2000);
            }
            catch (Exception ex)
            {
                // On failure the handler is replaced, so later calls post to a fresh one.
                _panelCloseHandler = new Handler();
                ApplicationManager.Log.LogError(ex, "379FF6AF-BDE2-4771-AD32-1B8D2796CA91",
                    "Ошибка в обработчике закрытия боковой панели");
            }
        }
        private void RaiseGridChanged(GridChangedEventArgs e)
        {
            GridChanged?.Invoke(this, e);
        }
    }
}
