/*
 * Pinch data: ScaleFactor divides the visible time span and Location is a horizontal position
 * within the view's pixel width.
 */
using System;

namespace Core.Helpers.ArchiveTimeline.Model
{
    public class PinchGestureEventArgs : EventArgs
    {
        public double ScaleFactor { get; set; }

        public double Location { get; set; }
    }
}
