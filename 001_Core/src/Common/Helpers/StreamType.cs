namespace Common.Helpers
{
    public enum StreamType
    {
        NotSelected,
        Mobile,
        Main,
        Alternative
    }
}
