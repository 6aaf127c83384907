using System;
using Common.Helpers;

namespace Core.Helpers.VideoPlayer
{
    /// <summary>
    /// T is the frame type passed to FrameReceived.
    /// </summary>
    public interface IVideoStreamSource<out T>
    {
        event Action<T> FrameReceived;

        /// <summary>
        /// Raised with the time of the last received frame when no frame is used for buffering.
        /// </summary>
        event Action<DateTime> LastFrameMarkReceived; // если ни один кадр не используется для буферизации, то приходит этот ивент с временем полученного последнего кадра

        DateTime LastReceivedFrameTimeStampUtc { get; }

        void StartReceivingFrames(ChannelConnectionParams connectionParams);

        void StopReceivingFrames();
    }
}
