/*
 * Records the UTC arrival time of each decoder input unit and each rendered output frame in two
 * separate DateTimeFlowStatistics. It formats their min/avg/max as status text, but only while
 * IsStatisticsActual(5000) holds; otherwise it returns an empty string.
 */
using Common.Statistics;
using System;

namespace Brirarel.Util.H264
{
    internal class DecoderStatictics
    {
        private readonly DateTimeFlowStatistics _inputFrameStatistics = new DateTimeFlowStatistics(5000, 5);
        private readonly DateTimeFlowStatistics _outputFrameStatictics = new DateTimeFlowStatistics(5000, 5);

        public void AddInputStatictics()
        {
            _inputFrameStatistics.Add(DateTime.UtcNow);
        }

        public void AddOutputStatictics()
        {
            _outputFrameStatictics.Add(DateTime.UtcNow);
        }

        /// <summary>
        /// Clears both series, so a restarted stream starts with no stale timings.
        /// </summary>
        public void ResetStatistics()
        {
            _inputFrameStatistics.Clear();
            _outputFrameStatictics.Clear();
        }

        /// <summary>
        /// The average is always written out, but callers should use it only when the method
        /// returns true; GetOutputFrameInfo in the decoder does exactly that.
        /// </summary>
        public bool TryGetAvgFramesRenderingInterval(out double avgFramesRenderingInterval)
        {
            avgFramesRenderingInterval = _outputFrameStatictics.Avg;
            return _outputFrameStatictics.IsStatisticsActual(5000);
        }

        public string GetInputStatistics()
        {
            string result = string.Empty;

            // When the statistics are not actual the result stays empty, so concatenating the
            // input and output texts yields only the parts that are current.
            if (_inputFrameStatistics.IsStatisticsActual(5000))
                result += string.Format(Environment.NewLine + "Input stat: {0:00} /{1:000} /{2:000}",
                    _inputFrameStatistics.Min, _inputFrameStatistics.Avg, _inputFrameStatistics.Max);

            return result;
        }

        public string GetOutputStatistics()
        {
            if (_outputFrameStatictics.IsStatisticsActual(5000))
                return string.Format(Environment.NewLine + "Output stat: {0:00} /{1:000} /{2:000}",
                    _outputFrameStatictics.Min, _outputFrameStatictics.Avg, _outputFrameStatictics.Max);
            
            return string.Empty;
        }
    }
}
