/*
 * Selects which stream of a channel to use. The aliases share values, so Jpeg, SubForTied and
 * Mobile all compare equal.
 */
namespace Common.Helpers
{
    public enum StreamType
    {
        NotSelected,
        Mobile,
        Main,
        Alternative,
        Primary = Main, Video = Main,
        Secondary = Alternative, Alt = Alternative,
        Jpeg = Mobile, SubForTied = Mobile,
        Unknown = NotSelected
    }
}
