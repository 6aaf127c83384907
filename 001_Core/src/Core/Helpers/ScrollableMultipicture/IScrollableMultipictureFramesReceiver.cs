/*
 * Delivers frames for a scrolling camera grid. Start takes the server config, the cameras and an
 * fps value, and UpdateVisibleInterval passes the first and last visible indices. FrameReceived
 * reports each frame, and Stop ends delivery.
 */
using System;
using Core.Helpers.Servers;
using System.Collections.Generic;
using Core.Helpers.Helpers;
using Core.Helpers.Video;

namespace Core.Helpers.ScrollableMultipicture
{
    public interface IScrollableMultipictureFramesReceiver<TImage>
    {
        event EventHandler<FrameReceivedEventArgs<TImage>> FrameReceived;
        void UpdateVisibleInterval(int firstVisibleIndex, int lastVisibleIndex);
        void Start(MultipleServersConfig multipleServersConfig, IEnumerable<ICamera> cameras, int fps);
        void Stop();
    }
}
