/*
 * Loading indicator states. NotShowing is an alias of Hidden.
 */
namespace Core.Helpers.ArchiveTimeline.Model
{
    public enum LoadingIndicatorState
    {
        Hidden,
        Loading,
        NotShowing = Hidden
    }
}
