/*
 * Authorization kinds. The first is pinned to zero and ActiveDirectory follows as one.
 */
namespace Core.Helpers
{
    public enum AutorizationType
    {
        Brirarel = 0,
        ActiveDirectory
    }
}
