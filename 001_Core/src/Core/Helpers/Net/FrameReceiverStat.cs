/*
 * Feeds three rolling statistics. AddReceiveStat stamps the current UTC time and records the part
 * size, AddDelayStat records the delay its caller supplies, and GetStatictics joins one formatted
 * line for each statistic that is actual.
 */
using System;
using Common.Statistics;

namespace Core.Helpers.Net
{
    /// <summary>
    /// Rolling statistics of a stream: intervals between received parts (ms), part sizes (bytes) and the
    /// delay between successive frame timestamps (ms).
    /// </summary>
    public class FrameReceiverStat
    {
        private readonly DateTimeFlowStatistics _receiveIntervals = new DateTimeFlowStatistics();
        private readonly DoubleFlowStatistics _frameSizes = new DoubleFlowStatistics(50);
        private readonly DoubleFlowStatistics _delays = new DoubleFlowStatistics(50);

        public void AddReceiveStat(int frameSize)
        {
            _receiveIntervals.Add(DateTime.UtcNow);
            _frameSizes.Add(frameSize);
        }

        public void AddDelayStat(double delayMs)
        {
            _delays.Add(delayMs);
        }

        public string GetStatictics()
        {
            return Format("Receive stat", _receiveIntervals) + Format("Frame size", _frameSizes) + Format("Delay stat", _delays);
        }

        private static string Format<T>(string name, BaseFlowStatistics<T> statistics)
        {
            // Each line starts with a newline and reads "name: min /avg /max", e.g. "Frame size:
            // 12 /034 /120"; a statistic that is not actual adds nothing.
            return statistics.IsStatisticsActual()
                ? string.Format(Environment.NewLine + "{0}: {1:00} /{2:000} /{3:000}", name, statistics.Min, statistics.Avg, statistics.Max)
                : string.Empty;
        }
    }
}
