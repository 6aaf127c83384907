/*
 * Receives PTZ commands: move and zoom start at a speed and run until their stop call, plus single
 * zoom steps and MoveTo with two coordinates.
 */
using System.Drawing;

namespace Brirarel.Common.Ptz
{
    public interface IPtzCommandsListener
    {
        void StartMoving(Point speed);

        void StopMoving();

        void StartZooming(Point speed);

        void StopZooming();

        void StepZoom(bool zoomIn);

        void MoveTo(double dX, double dY);
    }
}
