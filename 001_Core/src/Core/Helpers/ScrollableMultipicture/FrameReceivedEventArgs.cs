/*
 * Event data pairing an index with an image wrapper, both fixed at construction.
 */
using System;
using Core.Helpers.Cache;

namespace Core.Helpers.ScrollableMultipicture
{
    public class FrameReceivedEventArgs<TImage> : EventArgs
    {
        public FrameReceivedEventArgs(int index, IImageWrapper<TImage> frame)
        {
            Index = index;
            Frame = frame;
        }

        public int Index { get; }
        public IImageWrapper<TImage> Frame { get; }
    }
}
