/*
 * Event data naming which multipicture cell appeared: its index and the cell object, both fixed at
 * construction.
 */
using System;
using Core.Helpers.ScrollableMultipicture;

namespace Brirarel
{
    public class MultipictureCellAppearEventArgs<TImage> : EventArgs
    {
        public MultipictureCellAppearEventArgs(int index, IScrollableMultipictureCell<TImage> scrollableMultipictureCell)
        {
            Index = index;
            ScrollableMultipictureCell = scrollableMultipictureCell;
        }

        public int Index { get; }

        public IScrollableMultipictureCell<TImage> ScrollableMultipictureCell { get; }
    }
}
