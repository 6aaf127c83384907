/*
 * Names the archive playback speeds. Normal is an alias of Speed1, so the two compare equal.
 */
namespace Common.Helpers
{
    public enum ArchiveSpeedValue
    {
        Speed01,
        Speed02,
        Speed05,
        Speed1,
        Speed2,
        Speed5,
        Speed10,
        Speed20,
        Normal = Speed1
    }
}
