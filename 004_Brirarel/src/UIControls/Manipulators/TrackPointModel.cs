/*
 * Holds whether a track point is being dragged, clamps the drag offset to a maximum length, and
 * relays start, move and stop to subscribers through events.
 */
using System;
using System.Drawing;
using Android.Views;

namespace Brirarel.UIControls.Manipulators
{
    /// <summary>
    /// Drag state of a track point: the finger's offset from where the drag began, kept within the
    /// maximum offset, is passed on through the events.
    /// </summary>
    public class TrackPointModel
    {
        private double _maxOffset;

        public TrackPointModel(double maxOffset)
        {
            _maxOffset = maxOffset;
        }

        public event Action<MotionEvent> StartMoving;
        public event Action<Point> Move;
        public event Action Stop;

        public bool IsTrackPointDragging { get; private set; }

        public void SetMaxOffset(double maxOffset)
        {
            _maxOffset = maxOffset;
        }

        /// <summary>
        /// Offset of the raw touch from startPoint, scaled down along its direction to at most
        /// _maxOffset. With dx 30, dy 40 (length 50) and a maximum of 25, both shrink by 0.5 to
        /// (15, 20); the int cast drops fractions toward zero. A zero length is never divided by.
        /// </summary>
        public Point CalculateNormOffset(MotionEvent e, PointF startPoint)
        {
            double dx = e.RawX - startPoint.X;
            double dy = e.RawY - startPoint.Y;
            var length = Math.Sqrt(dx * dx + dy * dy);
            if (length > _maxOffset && length > 0)
            {
                dx *= _maxOffset / length;
                dy *= _maxOffset / length;
            }

            return new Point((int)dx, (int)dy);
        }

        public void TrackPointStartedMoving(MotionEvent e)
        {
            IsTrackPointDragging = true;
            StartMoving?.Invoke(e);
        }

        public void TrackPointMoved(Point offset)
        {
            Move?.Invoke(offset);
        }

        public void TrackPointFinishedMoving()
        {
            IsTrackPointDragging = false;
            Stop?.Invoke();
        }
    }
}
