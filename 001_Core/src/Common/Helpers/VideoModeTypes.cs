namespace Common.Helpers
{
    public enum VideoModeTypes
    {
        NotSelected,
        MultiPictureRT,
        FullScreenRT,
        Archive,
        Ptz,
        RealTimeMiniature
    }
}
