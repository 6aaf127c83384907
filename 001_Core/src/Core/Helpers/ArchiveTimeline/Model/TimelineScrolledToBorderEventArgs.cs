/*
 * Arguments for a scroll past the timeline edge: the direction to shift the window and the time to
 * scroll to afterwards.
 */
using System;

namespace Core.Helpers.ArchiveTimeline.Model
{
    public class TimelineScrolledToBorderEventArgs
    {
        public ScrollDirection ScrollDirection { get; set; }

        public DateTime CurrentTime { get; set; }
    }
}
