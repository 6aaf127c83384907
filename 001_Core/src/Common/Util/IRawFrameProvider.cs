/*
 * Supplies raw frames from a channel. StartReceivingFrames with connection parameters begins the
 * feed, GetRawFrame takes a timeout in milliseconds that defaults to zero, and StopReceivingFrames
 * ends the feed.
 */
using System;
using Common.Helpers;
using Core.Helpers;

namespace Common.Util
{
    public interface IRawFrameProvider
    {
        RawFrame GetRawFrame(int timeOutMs = 0);
        RawFrame GetRawFrameCopy();
        DateTime GetLastFrameTimestamp();
        bool TryGetAvgFrameInterval(out double avgFrameInterval);
        string GetFrameStatictic();
        void StopReceivingFrames();
        void StartReceivingFrames(ChannelConnectionParams connectionParams);
    }
}
