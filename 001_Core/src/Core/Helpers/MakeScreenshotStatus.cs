/*
 * Outcome of a screenshot attempt, reported through the video player's ScreenshotTaken event.
 */
namespace Core.Helpers
{
    public enum MakeScreenshotStatus
    {
        Success,
        AccessToPhotoLibraryDenied,
        Failed
    }
}
