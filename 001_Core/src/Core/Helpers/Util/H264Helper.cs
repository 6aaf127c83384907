/*
 * Classifies H.264 NAL unit types and reads the picture size from an SPS through H264SpsHelper.
 */
using Common.Helpers;
using Common.Util;
using Core.Helpers.Helpers;

namespace Core.Helpers.Util
{
    public class H264Helper
    {
        public static bool IsInitInfo(NalUnitType nalUnitType)
        {
            return nalUnitType == NalUnitType.Sps || nalUnitType == NalUnitType.Pps;
        }

        /// <summary>
        /// Everything except SPS, PPS and Text counts as video data, including Unknow.
        /// </summary>
        public static bool IsVideoData(NalUnitType nalUnitType)
        {
            return (nalUnitType != NalUnitType.Sps)
                && (nalUnitType != NalUnitType.Pps)
                && (nalUnitType != NalUnitType.Text);
        }

        public static Size GetSizeFromSps(byte[] sps)
        {
            var spsHelper = H264SpsHelper.Read(sps);

            return new Size(spsHelper.Width, spsHelper.Height);
        }

        public static NalUnitType GetNalUnitType(byte byteContainingTypeOfNalUnit)
        {
            // The type is the low 5 bits of the header byte. 0x67 & 0x1F = 7 gives Sps, 0x65 gives
            // 5 and 0x41 gives 1, and both of those are Frame, so this method does not tell
            // I-slices from other slices.
            switch (byteContainingTypeOfNalUnit & 0x1F)
            {
                case 1:
                case 5: return NalUnitType.Frame;
                case 6: return NalUnitType.Text;
                case 7: return NalUnitType.Sps;
                case 8: return NalUnitType.Pps;
                default: return NalUnitType.Unknow;
            }
        }
    }
}
