/*
 * Disposable video player. Play starts a channel from connection parameters, and Pause and Stop
 * control playback. TakeScreenshot reports its result through ScreenshotTaken as a
 * MakeScreenshotStatus. The other events carry frame timestamps, the archive end time, statistics
 * as key-value strings, playback failure and frame rendering.
 */
using System;
using System.Collections.Generic;
using Common.Helpers;

namespace Core.Helpers.VideoPlayer
{
    public interface IVideoPlayer : IDisposable
    {
        event EventHandler<DateTime> FrameTimestampReceived;
        event EventHandler<MakeScreenshotStatus> ScreenshotTaken;
        event EventHandler<DateTime> ArchiveEnded;
        event EventHandler<Dictionary<string, string>> StatisticsUpdated;
        event EventHandler VideoPlayingFailed;
        event EventHandler FrameRendered;
        DateTime LastReceivedFrameTimestampUtc { get; }
        void SetBufferingEnabled(bool isEnabled);
        void Play(ChannelConnectionParams connectionParameters);
        void Stop();
        void Pause();
        void TakeScreenshot();
    }
}
