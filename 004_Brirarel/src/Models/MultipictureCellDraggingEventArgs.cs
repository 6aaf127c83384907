/*
 * Event data for dragging a multipicture cell: the cell itself and the initial X and Y coordinates
 * passed in.
 */
using Brirarel.Views.Multipicture;

namespace Brirarel.Models
{
    public class MultipictureCellDraggingEventArgs
    {
        public MultipictureCell Cell { get; set; }
        public float InitialX { get; set; }
        public float InitialY { get; set; }

        public MultipictureCellDraggingEventArgs(MultipictureCell cell, float initialX, float initialY)
        {
            Cell = cell;
            InitialX = initialX;
            InitialY = initialY;
        }
    }
}
