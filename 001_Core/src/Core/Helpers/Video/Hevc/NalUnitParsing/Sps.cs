/*
 * Holds the sequence parameter set values that a parser fills in, next to NalUnit, a ByteDataChunk
 * over the NAL unit bytes from offset for count bytes. The constructor sets only NalUnit. Every
 * other property keeps its default (0, false or null) until it is assigned.
 */
using Common.Util;

namespace Core.Helpers.Video.Hevc.NalUnitParsing
{
    /// <summary>
    /// The fields of an HEVC sequence parameter set that SpsParser reads, over the NAL unit bytes.
    /// </summary>
    internal class Sps
    {
        public Sps(byte[] bytes, int offset, int count)
        {
            NalUnit = new ByteDataChunk(bytes, offset, count);
        }

        public ByteDataChunk NalUnit { get; }
        public int VpsId { get; set; }
        public int SpsMaxSubLayers { get; set; }
        public bool TemporalIdNestingFlag { get; set; }
        public ProfileTierLevel ProfileTierLevel { get; set; }
        public int SpsId { get; set; }
        public int ChromaFormatIdc { get; set; }
        public bool SeparateColourPlaneFlag { get; set; }
        public int PicWidthInLumaSamples { get; set; }
        public int PicHeigthInLumaSamples { get; set; }
        public bool ConformanceWindowFlag { get; set; }
        /// <summary>
        /// In H.265 the conformance window offsets are present only when conformance_window_flag is
        /// 1. When they are absent, these properties stay 0.
        /// </summary>
        public int ConfWinLeftOffset { get; set; }
        public int ConfWinRightOffset { get; set; }
        public int ConfWinTopOffset { get; set; }
        public int ConfWinBottomOffset { get; set; }
        public int BitDepthLuma { get; set; }
        public int BitDepthChroma { get; set; }
        public int Log2MaxPicOrderCntLsb { get; set; }
        public bool SubLayersOrderingInfoPresentFlag { get; set; }
        public int Log2MinLumaCodingBlockSize { get; set; }
        public int Log2DiffMaxMinLumaCodingBlockSize { get; set; }
        public int PicSizeInCtbsY { get; set; }
    }
}
