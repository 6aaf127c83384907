/*
 * Records one sample per AddStatistics call: the current UTC time into the interval statistic and
 * the two queue counts into 50-sample statistics. TryGetAvgFrameInterval reads the time
 * statistic's average, GetStatictics renders lines for the statistics that are actual, and Clear
 * resets all three together, so they always hold the same samples.
 */
using System;
using Common.Statistics;

namespace Core.Helpers.Util
{
    /// <summary>
    /// Statistics of a frame buffer: the interval between frames leaving the buffer (ms) and how many
    /// frames wait in the buffering and rendering queues.
    /// </summary>
    public class FrameBufferStat
    {
        private readonly DateTimeFlowStatistics _frameIntervals = new DateTimeFlowStatistics();
        private readonly DoubleFlowStatistics _bufferedFrames = new DoubleFlowStatistics(50);
        private readonly DoubleFlowStatistics _framesForRendering = new DoubleFlowStatistics(50);

        public void AddStatistics(int bufferedFramesCount, int framesForRenderingCount)
        {
            _frameIntervals.Add(DateTime.UtcNow);
            _bufferedFrames.Add(bufferedFramesCount);
            _framesForRendering.Add(framesForRenderingCount);
        }

        public bool TryGetAvgFrameInterval(out double avgFrameInterval)
        {
            // The average is assigned even when it is not yet actual, so callers must check the
            // returned flag.
            avgFrameInterval = _frameIntervals.Avg;
            return _frameIntervals.IsStatisticsActual();
        }

        public void Clear()
        {
            _frameIntervals.Clear();
            _bufferedFrames.Clear();
            _framesForRendering.Clear();
        }

        public string GetStatictics()
        {
            var result = string.Empty;
            if (_frameIntervals.IsStatisticsActual())
            {
                result += string.Format(Environment.NewLine + "Buffer stat: {0:00} /{1:000} /{2:000}", _frameIntervals.Min, _frameIntervals.Avg, _frameIntervals.Max);
            }

            // Only the buffered-count statistic is checked; the rendering-queue one is filled and
            // cleared alongside it, so both have the same number of samples.
            if (_bufferedFrames.IsStatisticsActual())
            {
                // The averages are rounded to whole frames, e.g. 2.6 prints as 3.
                result += string.Format(Environment.NewLine + "Buffered: {0:0} / rendering queue: {1:0}", _bufferedFrames.Avg, _framesForRendering.Avg);
            }

            return result;
        }
    }
}
