namespace Core.Helpers.ArchiveTimeline.Model
{
    public enum ScrollDirection
    {
        ScrolledToLeft,
        ScrolledToRight
    }
}
