/*
 * Frame classification for HEVC. IFrame is zero and so is the default value.
 */
namespace Core.Helpers.Video.Hevc
{
    public enum HevcFrameType
    {
        IFrame,
        PFrame,
        Unknown
    }
}
