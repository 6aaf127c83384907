/*
 * Holds the timeline's visible window, the allowed zoom range and the fragments being shown; the
 * presenter reads and updates it.
 */
using System;
using System.Collections.Generic;
using Core.Helpers.ArchiveTimeline.ArchiveFragments;

namespace Core.Helpers.ArchiveTimeline.Model
{
    public class TimelineModel
    {
        public List<ArchiveFragment> Fragments { get; set; }
        public DateTime LastDrawnFragmentsTimestamp { get; set; }

        public DateTime FromTime { get; set; }

        public DateTime ToTime { get; set; }

        /// <summary>
        /// Derived on each read from the two borders; 10:00 to 12:00 gives two hours.
        /// </summary>
        public TimeSpan TimeScale => ToTime - FromTime;

        /// <summary>
        /// Fixed at construction; ScaleTimeline accepts a new span only strictly between these two.
        /// </summary>
        public double MinimumTimeScaleInMs { get; }

        public double MaximumTimeScaleInMs { get; }

        public TimelineModel(double minimumTimeScaleInMs, double maximumTimeScaleInMs, DateTime fromTime, DateTime toTime)
        {
            LastDrawnFragmentsTimestamp = DateTime.MinValue;
            MinimumTimeScaleInMs = minimumTimeScaleInMs;
            MaximumTimeScaleInMs = maximumTimeScaleInMs;
            FromTime = fromTime;
            ToTime = toTime;
            Fragments = new List<ArchiveFragment>();
        }
    }
}
