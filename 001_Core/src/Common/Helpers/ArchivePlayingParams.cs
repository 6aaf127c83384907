/*
 * Immutable holder for the archive start time, speed and direction; GetSpeedAsString turns the
 * speed enum into its numeric value via ArchiveHelper, formatted with the invariant culture for
 * the URL.
 */
using System;

namespace Common.Helpers
{
    public class ArchivePlayingParams
    {
        public DateTime StartTime { get; }

        public bool IsArchiveForward { get; }

        public ArchiveSpeedValue Speed { get; }

        public ArchivePlayingParams(DateTime startTime, ArchiveSpeedValue archiveSpeed, bool isArchiveForward)
        {
            StartTime = startTime;
            Speed = archiveSpeed;
            IsArchiveForward = isArchiveForward;
        }

        public string GetSpeedAsString()
        {
            return ArchiveHelper.SpeedValue(Speed).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

}
