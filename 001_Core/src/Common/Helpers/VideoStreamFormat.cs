/*
 * Video codec formats. The aliases share values, so Jpeg equals MJPEG, H265 equals Hevc and
 * Unknown equals NotSelected.
 */
namespace Common.Helpers
{
    public enum VideoStreamFormat
    {
        NotSelected,
        MJPEG,
        H264,
        HLS,
        Hevc,
        MPEG4_Part2,
        NotSuported,
        Mjpeg = MJPEG, MJpeg = MJPEG, JPEG = MJPEG, Jpeg = MJPEG,
        H265 = Hevc,
        Unknown = NotSelected
    }
}
