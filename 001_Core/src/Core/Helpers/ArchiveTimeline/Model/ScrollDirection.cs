/*
 * Side the timeline was scrolled toward. Left and TimescaleBorderMin alias ScrolledToLeft, and
 * TimescaleBorderMax aliases ScrolledToRight.
 */
namespace Core.Helpers.ArchiveTimeline.Model
{
    public enum ScrollDirection
    {
        ScrolledToLeft,
        ScrolledToRight,
        Left = ScrolledToLeft, TimescaleBorderMin = ScrolledToLeft,
        TimescaleBorderMax = ScrolledToRight
    }
}
