/*
 * Audio codecs. Unknown is zero, so an unset field of this type reads Unknown.
 */
namespace Common.Util
{
    public enum AudioFormat
    {
        Unknown,
        G711U,
        G711A,
        PCM,
        AAC,
        G726,
        IMA,
        MSADPCM,
    }
}
