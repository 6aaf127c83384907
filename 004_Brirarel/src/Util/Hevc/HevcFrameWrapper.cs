/*
 * Wraps a received HEVC frame: keeps its time stamps, splits its data into NAL units, gathers VPS,
 * SPS and PPS, and marks whether it can be decoded on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;
using Common.Util;
using Core.Helpers.Video;
using Core.Helpers.Video.Hevc;

namespace Brirarel.Util.Hevc
{
	/// <summary>
	/// An HEVC frame split into its NAL units. The parameter sets are taken from the frame itself and,
	/// failing that, from its CodecInitData.
	/// </summary>
	public class HevcFrameWrapper : IFrameWrapper
	{
		public HevcFrameWrapper(RawFrame frame)
		{
			TimeStampUtc = frame.TimeStamp;
			ReceiveTimeUtc = frame.ReceivedTime;
			FramePartsNalUnits = SplitOnNalUnits(frame.Data);
			// The frame's own units come first, so FirstOrDefault prefers a parameter set in the
			// frame over one in CodecInitData.
			var initNalUnits = frame.CodecInitData == null
				? FramePartsNalUnits
				: FramePartsNalUnits.Concat(SplitOnNalUnits(frame.CodecInitData)).ToList();
			var vps = initNalUnits.FirstOrDefault(unit => unit.Type == HevcNalUnitType.Vps);
			var sps = initNalUnits.FirstOrDefault(unit => unit.Type == HevcNalUnitType.Sps);
			var pps = initNalUnits.FirstOrDefault(unit => unit.Type == HevcNalUnitType.Pps);
			// CodecInitInfo stays null only when none of the three sets is found; any one of them
			// may still be null inside it.
			if (vps != null || sps != null || pps != null)
			{
				CodecInitInfo = new HevcCodecInitInfo { Vps = vps, Sps = sps, Pps = pps };
			}

			// The frame counts as independent when it holds a unit whose type lies in the enum
			// range from BlaWLp to CraNut.
			IsIndependentFrame = FramePartsNalUnits.Any(unit => unit.Type >= HevcNalUnitType.BlaWLp && unit.Type <= HevcNalUnitType.CraNut);
		}

		public DateTime TimeStampUtc { get; }
		public DateTime ReceiveTimeUtc { get; }
		public bool IsIndependentFrame { get; }
		public List<HevcNalUnit> FramePartsNalUnits { get; }
		public HevcCodecInitInfo CodecInitInfo { get; }

		private static List<HevcNalUnit> SplitOnNalUnits(ByteDataChunk data)
		{
			var nalUnits = new List<HevcNalUnit>();
			DataHelper.SplitDataOnNalUnits((buffer, offset, length) => nalUnits.Add(new HevcNalUnit(new ByteDataChunk(buffer, offset, length))), data);
			return nalUnits;
		}
	}
}
