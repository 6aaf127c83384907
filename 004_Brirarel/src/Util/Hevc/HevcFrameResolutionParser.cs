using System.Drawing;
using Core.Helpers.Video.Hevc.NalUnitParsing;

namespace Brirarel.Util.Hevc
{
	public static class HevcFrameResolutionParser
	{
		/// <summary>
		/// The picture size of an SPS NAL unit (header included, no start code), cut by its conformance window.
		/// </summary>
		public static Size ParseFrameResolutionFromSps(byte[] sps)
		{
			var parsedSps = SpsParser.Parse(sps, 0, sps.Length);
			var subWidthC = parsedSps.ChromaFormatIdc == 1 || parsedSps.ChromaFormatIdc == 2 ? 2 : 1;
			var subHeightC = parsedSps.ChromaFormatIdc == 1 ? 2 : 1;
			return new Size(
				parsedSps.PicWidthInLumaSamples - subWidthC * (parsedSps.ConfWinLeftOffset + parsedSps.ConfWinRightOffset),
				parsedSps.PicHeigthInLumaSamples - subHeightC * (parsedSps.ConfWinTopOffset + parsedSps.ConfWinBottomOffset));
		}
	}
}
