/*
 * Grid panel contract: open or close it, fill it with user views, and mark the current one by
 * index.
 */
using System.Collections.Generic;
using Manager;

namespace Brirarel.Interfaces
{
    public interface IGridsPanelView
    {
        void ShowPanel();
	    void ClosePanel();

        void ShowGrids(List<UserView> grids);
        void SetCurrentGrid(int gridIndex);
    }
}
