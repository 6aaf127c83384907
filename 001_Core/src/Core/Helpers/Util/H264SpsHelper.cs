/*
 * Parses just enough of an H.264 SPS to compute the displayed picture size. FindSpsPayload finds
 * the first SPS unit, and a BitStreamReader then reads the fields in syntax order; most fields
 * before the size are read only to move the position forward. The chroma format and
 * frame_mbs_only_flag picked up on the way set the crop units and the field doubling used in the
 * final formula.
 */
using System;
using Core.Helpers.Video.Hevc.NalUnitParsing;

namespace Core.Helpers.Util
{
    /// <summary>
    /// Reads the picture size from an H.264 sequence parameter set (H.264 7.3.2.1.1, cropping applied).
    /// The bytes are an Annex-B stream; the first SPS unit in them is read.
    /// </summary>
    public class H264SpsHelper
    {
        /// <summary>
        /// The unit type is the low five bits of the one-byte NAL header.
        /// </summary>
        private const int SpsNalUnitType = 7;

        private H264SpsHelper(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public static H264SpsHelper Read(byte[] sps)
        {
            // Reading starts just after the NAL header, at profile_idc.
            var reader = new BitStreamReader(sps, FindSpsPayload(sps), sps.Length);
            var profileIdc = reader.ReadUn(8);
            reader.ReadUn(16); // constraint_set flags, level_idc
            reader.ReadUe(); // seq_parameter_set_id

            // Profiles outside the list below carry no chroma_format_idc, and 1 (4:2:0) is assumed
            // for them.
            var chromaFormatIdc = 1;
            var separateColourPlane = false;
            // These are the profiles whose SPS carries chroma_format_idc, the bit depths and the
            // scaling-matrix flag.
            if (profileIdc == 100 || profileIdc == 110 || profileIdc == 122 || profileIdc == 244 || profileIdc == 44
                || profileIdc == 83 || profileIdc == 86 || profileIdc == 118 || profileIdc == 128 || profileIdc == 138
                || profileIdc == 139 || profileIdc == 134 || profileIdc == 135)
            {
                chromaFormatIdc = reader.ReadUe();
                // The separate colour plane flag exists only for 4:4:4, value 3.
                if (chromaFormatIdc == 3)
                {
                    separateColourPlane = reader.ReadU1() != 0;
                }

                reader.ReadUe(); // bit_depth_luma_minus8
                reader.ReadUe(); // bit_depth_chroma_minus8
                reader.ReadU1(); // qpprime_y_zero_transform_bypass_flag
                if (reader.ReadU1() != 0)
                {
                    // Twelve lists are present for 4:4:4 and eight for every other format.
                    SkipScalingLists(reader, chromaFormatIdc != 3 ? 8 : 12);
                }
            }

            reader.ReadUe(); // log2_max_frame_num_minus4
            var picOrderCntType = reader.ReadUe();
            if (picOrderCntType == 0)
            {
                reader.ReadUe(); // log2_max_pic_order_cnt_lsb_minus4
            }
            else if (picOrderCntType == 1)
            {
                reader.ReadU1(); // delta_pic_order_always_zero_flag
                // Signed Exp-Golomb fields are skipped with ReadUe, because a signed code has the
                // same bit length as an unsigned one.
                reader.ReadUe(); // offset_for_non_ref_pic
                reader.ReadUe(); // offset_for_top_to_bottom_field
                var cycleLength = reader.ReadUe();
                for (var i = 0; i < cycleLength; i++)
                {
                    reader.ReadUe(); // offset_for_ref_frame
                }
            }

            reader.ReadUe(); // max_num_ref_frames
            reader.ReadU1(); // gaps_in_frame_num_value_allowed_flag
            // Coded as minus one, so 119 gives 120 macroblocks, or 1920 pixels.
            var widthInMbs = reader.ReadUe() + 1;
            // When frame_mbs_only_flag is 0 a map unit covers two macroblock rows, which the
            // height formula doubles back.
            var heightInMapUnits = reader.ReadUe() + 1;
            var frameMbsOnly = reader.ReadU1();
            if (frameMbsOnly == 0)
            {
                reader.ReadU1(); // mb_adaptive_frame_field_flag
            }

            reader.ReadU1(); // direct_8x8_inference_flag
            int cropLeft = 0, cropRight = 0, cropTop = 0, cropBottom = 0;
            if (reader.ReadU1() != 0)
            {
                cropLeft = reader.ReadUe();
                cropRight = reader.ReadUe();
                cropTop = reader.ReadUe();
                cropBottom = reader.ReadUe();
            }

            // Separate colour planes make ChromaArrayType 0, so they are cropped like monochrome.
            var chromaArrayType = separateColourPlane ? 0 : chromaFormatIdc;
            var cropUnitX = chromaArrayType == 0 || chromaArrayType == 3 ? 1 : 2;
            // Example: for 4:2:0 progressive, crop units are 2 by 2; for 4:2:0 field coding the
            // vertical unit doubles to 4.
            var cropUnitY = (chromaArrayType == 1 ? 2 : 1) * (2 - frameMbsOnly);

            // Example: 120 by 68 macroblocks, progressive 4:2:0, crop bottom 4 gives 1920 and
            // 68*16 - 2*4 = 1080.
            return new H264SpsHelper(
                widthInMbs * 16 - cropUnitX * (cropLeft + cropRight),
                (2 - frameMbsOnly) * heightInMapUnits * 16 - cropUnitY * (cropTop + cropBottom));
        }

        /// <summary>
        /// Offset of the first byte after the NAL header of the first SPS unit.
        /// </summary>
        private static int FindSpsPayload(byte[] data)
        {
            for (var i = 0; i + 3 < data.Length; i++)
            {
                // A four-byte start code also matches here, because its last three bytes are 00 00
                // 01.
                if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1 && (data[i + 3] & 0x1F) == SpsNalUnitType)
                {
                    return i + 4;
                }
            }

            // Data without an SPS unit throws rather than yielding a zero size.
            throw new ArgumentException("The data holds no SPS unit", nameof(data));
        }

        private static void SkipScalingLists(BitStreamReader reader, int listsCount)
        {
            for (var i = 0; i < listsCount; i++)
            {
                if (reader.ReadU1() == 0)
                {
                    continue;
                }

                // The first six lists are 4x4 with 16 entries; the rest are 8x8 with 64.
                var size = i < 6 ? 16 : 64;
                var lastScale = 8;
                var nextScale = 8;
                for (var j = 0; j < size; j++)
                {
                    if (nextScale != 0)
                    {
                        var code = reader.ReadUe();
                        // Maps the ue code to a signed delta: 3 gives +2, 4 gives -2.
                        var deltaScale = (code & 1) != 0 ? (code + 1) / 2 : -(code / 2);
                        // Adding 256 keeps the sum positive, so the result wraps into 0..255.
                        nextScale = (lastScale + deltaScale + 256) % 256;
                    }

                    // A zero nextScale stops further reads, and the remaining entries repeat
                    // lastScale.
                    lastScale = nextScale == 0 ? lastScale : nextScale;
                }
            }
        }
    }
}
