namespace Common.Helpers
{
    public enum VideoStreamFormat
    {
        NotSelected,
        MJPEG,
        H264,
        HLS,
        Hevc,
        MPEG4_Part2
    }
}
