/*
 * Mutable description of an output frame. The stream format is fixed at construction, while
 * timestamp, size, aspect ratio and rendering interval are filled in later through setters.
 */
using System;
using System.Drawing;
using Common.Helpers;

namespace Brirarel.Util
{
    public class OutputFrameInfo
    {
        public VideoStreamFormat VideoFormat { get; private set; }

        public DateTime FrameTimeStamp { get; private set; }

        public double WidthHeightRatio { get; private set; }

        public Size FrameSize { get; private set; }

        public double AvgFramesRenderingInterval { get; private set; }

        public Guid ReceiverId { get; set; }

        public OutputFrameInfo(VideoStreamFormat format)
        {
            VideoFormat = format;
        }

        public void SetFrameTimeStamp(DateTime frameTimeStamp)
        {
            FrameTimeStamp = frameTimeStamp;
        }

        public void SetAvgFramesRenderingInterval(double avgFramesRenderingInterval)
        {
            AvgFramesRenderingInterval = avgFramesRenderingInterval;
        }

        /// <summary>
        /// Unlike the Size overload, this one leaves WidthHeightRatio unchanged, so a ratio set
        /// earlier may no longer match.
        /// </summary>
        public void SetFrameSize(int w, int h)
        {
            FrameSize = new Size(w, h);
        }

        public void SetFrameSize(Size size)
        {
            FrameSize = size;
            // With a zero height the double division yields Infinity or NaN instead of throwing.
            WidthHeightRatio = (double)size.Width / size.Height;
        }

        public void SetWidthOnHeightRatio(double ratio)
        {
            WidthHeightRatio = ratio;
        }

        public string GetVideoFormatName()
        {
            // Every format other than H264 is labelled "Mjpeg".
            return VideoFormat == VideoStreamFormat.H264 ? "H.264" : "Mjpeg";
        }

    }
}
