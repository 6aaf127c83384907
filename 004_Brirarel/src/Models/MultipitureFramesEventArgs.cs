/*
 * Event data carrying one poll's frames keyed by camera id; cameras without a new frame are
 * absent.
 */
using System;
using System.Collections.Generic;
using Common.Helpers;

namespace Brirarel.Models
{
    public class MultipitureFramesEventArgs : EventArgs
    {
        public Dictionary<Guid, RawFrame> Frames { get; set; }

        public MultipitureFramesEventArgs(Dictionary<Guid, RawFrame> frames)
        {
            Frames = frames;
        }
    }
}
