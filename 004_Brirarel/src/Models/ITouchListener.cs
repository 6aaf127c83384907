/*
 * Tracks a drag: its start as an Android MotionEvent, each move as a Point offset, and its end.
 */
using System.Drawing;
using Android.Views;

namespace Brirarel.Models
{
    public interface ITouchListener
    {
        void TrackPointStartedMoving(MotionEvent e);

        void TrackPointMoved(Point offset);

        void TrackPointFinishedMoving();
    }
}
