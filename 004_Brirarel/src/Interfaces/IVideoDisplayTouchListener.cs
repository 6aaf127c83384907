/*
 * Receives a single tap position together with the size of the video display.
 */
using System.Drawing;

namespace Brirarel.Interfaces
{
    public interface IVideoDisplayTouchListener
    {
        void OnSingleTap(Point tapPosition, Size videoDisplaySize);
    }
}
