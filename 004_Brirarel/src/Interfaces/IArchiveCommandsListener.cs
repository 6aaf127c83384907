/*
 * Archive playback commands: step forward or back, pause, play, jump to a time, or return to
 * realtime, plus the shared commands.
 */
using System;

namespace Brirarel.Interfaces
{
    public interface IArchiveCommandsListener : ICommonCommandsListener
    {
        void OnForwardCommand();

        void OnBackwardCommand();

        void OnPauseCommand();

        void OnPlayCommand();

        void OnSwitchToRealtime();

        void OnNewArchiveTimeRequested(DateTime dateTime);
    }
}
