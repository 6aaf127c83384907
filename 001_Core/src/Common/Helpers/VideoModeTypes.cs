/*
 * Video display modes. Live and Realtime alias FullScreenRT and Multipicture aliases
 * MultiPictureRT, so a switch may list only one name per value.
 */
namespace Common.Helpers
{
    public enum VideoModeTypes
    {
        NotSelected,
        MultiPictureRT,
        FullScreenRT,
        Archive,
        Ptz,
        RealTimeMiniature,
        BasedOnChannelSettings,
        Live = FullScreenRT, Realtime = FullScreenRT,
        Multipicture = MultiPictureRT
    }
}
