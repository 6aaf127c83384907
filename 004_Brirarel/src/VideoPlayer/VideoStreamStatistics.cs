/*
 * Feeds frame receive times into a DateTimeFlowStatistics and reads back its average.
 */
using System;
using Common.Statistics;

namespace Brirarel.VideoPlayer
{
    /// <summary>
    /// The rolling interval between received frames (ms), by their receive times.
    /// </summary>
    public class VideoStreamStatistics
    {
        private readonly DateTimeFlowStatistics _frameIntervals = new DateTimeFlowStatistics();

        public void AddFrame(DateTime receiveTimeUtc)
        {
            _frameIntervals.Add(receiveTimeUtc);
        }

        public bool TryGetAvgFrameInterval(out double avgFrameInterval)
        {
            // The average is written out even when the statistics are not current, so callers must
            // go by the return value.
            avgFrameInterval = _frameIntervals.Avg;
            return _frameIntervals.IsStatisticsActual();
        }

        public void Clear()
        {
            _frameIntervals.Clear();
        }
    }
}
