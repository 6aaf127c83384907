/*
 * Turns pinch gestures into zoom calls on the ZoomableView set by the touch listener, with the
 * focus Y made relative to the view's current position.
 */
using Android.Views;
using Android.Graphics;
using Core.Helpers;
using Manager;
using Brirarel.Views.Zoom;

namespace Brirarel.Views.VideoPlayer
{
    public class VideoPlayerScaleGestureListener : ScaleGestureDetector.SimpleOnScaleGestureListener
    {
        public ZoomableView View { get; set; }

        public override bool OnScale(ScaleGestureDetector detector)
        {
            if (View == null)
            {
                // Returning true even without a view marks the movement handled, so the detector
                // does not accumulate it.
                return true;
            }

            var x = detector.FocusX;
            var y = detector.FocusY - View.CurrentPosition.Y;
            var scaleFactor = detector.ScaleFactor;

            View.ProcessScaleGesture(x, y, scaleFactor);
            return true;
        }
    }
}
