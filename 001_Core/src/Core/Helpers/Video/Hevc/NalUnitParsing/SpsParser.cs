/*
 * Reads the leading fields of an HEVC sequence parameter set, up to the coding-block sizes, and
 * derives the picture area in coding tree blocks. Reading starts two bytes past offset, which
 * skips the two-byte HEVC NAL unit header. Fields are read in the order the SPS syntax gives them,
 * so reordering or dropping any read shifts every value after it. Fields past the block sizes are
 * left unread. Out-of-range values throw a plain Exception.
 */
using System;

namespace Core.Helpers.Video.Hevc.NalUnitParsing
{
    internal static class SpsParser
    {
        public static Sps Parse(byte[] spsBytes,int offset, int count)
        {
            var bitStreamReader = new BitStreamReader(spsBytes, offset + 2, count) { BitPosition = 0 };
            var sps = new Sps(spsBytes, offset, count);

            sps.VpsId = bitStreamReader.ReadUn(4);
            if (sps.VpsId > 16)
            {
                throw new Exception($"sps_video_parameter_set_id out of range {sps.VpsId}");
            }

            // Three bits plus one gives 1 to 8 sub-layers; 8 throws.
            sps.SpsMaxSubLayers = bitStreamReader.ReadUn(3) + 1;
            if (sps.SpsMaxSubLayers > 7)
            {
                throw new Exception($"sps_max_sub_laylers out of range {sps.SpsMaxSubLayers}");
            }

            sps.TemporalIdNestingFlag = bitStreamReader.ReadU1() != 0;

            var profileTierLevelParser = new ProfileTierLevelParser(bitStreamReader);
            sps.ProfileTierLevel = profileTierLevelParser.Parse(sps.SpsMaxSubLayers);
            sps.SpsId = bitStreamReader.ReadUe();
            if (sps.SpsId > 32)
            {
                throw new Exception($"sps_seq_parameter_set_id id out of range {sps.SpsId}");
            }

            sps.ChromaFormatIdc = bitStreamReader.ReadUe();
            // The separate-colour-plane flag is present only for chroma format 3. When it is set,
            // ChromaFormatIdc is stored as 0.
            if (sps.ChromaFormatIdc == 3)
            {
                sps.SeparateColourPlaneFlag = bitStreamReader.ReadU1() != 0;
            }

            if (sps.SeparateColourPlaneFlag)
            {
                sps.ChromaFormatIdc = 0;
            }

            sps.PicWidthInLumaSamples = bitStreamReader.ReadUe();
            sps.PicHeigthInLumaSamples = bitStreamReader.ReadUe();

            sps.ConformanceWindowFlag = bitStreamReader.ReadU1() != 0;
            if (sps.ConformanceWindowFlag)
            {
                sps.ConfWinLeftOffset = bitStreamReader.ReadUe();
                sps.ConfWinRightOffset = bitStreamReader.ReadUe();
                sps.ConfWinTopOffset = bitStreamReader.ReadUe();
                sps.ConfWinBottomOffset = bitStreamReader.ReadUe();
            }

            // Bit depths are stored as real values: a coded 0 means 8 bits.
            sps.BitDepthLuma = bitStreamReader.ReadUe() + 8;
            sps.BitDepthChroma = bitStreamReader.ReadUe() + 8;
            // Stored with the +4 added, and the message subtracts it again. A coded 13 becomes 17,
            // which throws and reports 13.
            sps.Log2MaxPicOrderCntLsb = bitStreamReader.ReadUe() + 4;
            if (sps.Log2MaxPicOrderCntLsb > 16)
            {
                throw new Exception($"log2_max_pic_order_cnt_lsb_minus4 out range {sps.Log2MaxPicOrderCntLsb - 4}");
            }

            sps.SubLayersOrderingInfoPresentFlag = bitStreamReader.ReadU1() != 0;
            // When the flag is clear, only the highest sub-layer's three values are present, so
            // the loop starts at the last index. With 3 sub-layers this gives one pass with the
            // flag clear and three with it set. The values are read only to advance the reader.
            var i = sps.SubLayersOrderingInfoPresentFlag ? 0 : sps.SpsMaxSubLayers - 1;
            for (; i < sps.SpsMaxSubLayers; i++)
            {
                bitStreamReader.ReadUe(); //sps_max_dec_pic_buffering_minus1, in range 0 to sps_max_dec_pic_buffering_minus1
                bitStreamReader.ReadUe(); //sps_max_num_reorder_pics, in range 0 to sps_max_dec_pic_buffering_minus1
                bitStreamReader.ReadUe(); //in range 0 to 4;
            }

            sps.Log2MinLumaCodingBlockSize = bitStreamReader.ReadUe() + 3;
            sps.Log2DiffMaxMinLumaCodingBlockSize = bitStreamReader.ReadUe();

            // Coding tree block size must be 2^4 to 2^6, that is 16 to 64 samples.
            var ctbLog2SizeY = sps.Log2MinLumaCodingBlockSize + sps.Log2DiffMaxMinLumaCodingBlockSize;
            if (ctbLog2SizeY > 6 || ctbLog2SizeY < 4)
            {
                throw new Exception($"CTB size out of range 2^{ctbLog2SizeY}");
            }

            // Rounds up, because + binds tighter than >>. With 1920×1080 and log2 size 6:
            // (1920+63)>>6 = 30 and (1080+63)>>6 = 17, so PicSizeInCtbsY is 510.
            var picWidthInCtbsY = sps.PicWidthInLumaSamples + (1 << ctbLog2SizeY) - 1 >> ctbLog2SizeY;
            var picHeightInCtbsY = sps.PicHeigthInLumaSamples + (1 << ctbLog2SizeY) - 1 >> ctbLog2SizeY;

            sps.PicSizeInCtbsY = picHeightInCtbsY * picWidthInCtbsY;

            return sps;
        }
    }
}
