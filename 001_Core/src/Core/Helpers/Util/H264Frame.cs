/*
 * H.264 RawFrame that splits its data into NAL units when built. Each unit is tagged with the
 * frame's timestamp and a type read from the header byte after a 4-byte start marker.
 */
using System;
using System.Collections.Generic;
using Common.Helpers;
using Common.Util;

namespace Core.Helpers.Util
{
    public class H264Frame : RawFrame
    {
        private const int MarkerSize = 4;

        public readonly List<H264NalUnit> NalUnits = new List<H264NalUnit>(10);

        public H264Frame(ByteDataChunk data, string contentType, DateTime timeStamp, DateTime receivedTime)
            : base(data, contentType, timeStamp, receivedTime)
        {
            DataHelper.SplitDataOnNalUnits(AddNalUnitToList, Data);
        }

        private void AddNalUnitToList(byte[] buffer, int off, int len)
        {
            // Units with no buffer or shorter than 5 bytes carry no header byte past the marker,
            // so they get NalUnitType.Unknow.
            var nalUnitType = buffer == null || len < 5 ? NalUnitType.Unknow : H264Helper.GetNalUnitType(buffer[off + MarkerSize]);
            NalUnits.Add(new H264NalUnit(nalUnitType, new ByteDataChunk(buffer, off, len), TimeStamp));
        }
    }
}
