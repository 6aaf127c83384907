/*
 * A received frame's UTC receive time and whether it is an independent frame.
 */
using System;

namespace Core.Helpers.Video
{
    public interface IFrameWrapper
    {
        DateTime ReceiveTimeUtc { get; }
        bool IsIndependentFrame { get; }
    }
}
