/*
 * Fullscreen display that shows the timestamp of a frame.
 */
using System;

namespace Brirarel.Interfaces
{
    public interface IFullscreenDisplay
    {
        void ShowFrameTimestamp(DateTime timestamp);
    }
}
