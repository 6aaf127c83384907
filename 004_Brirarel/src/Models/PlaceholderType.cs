/*
 * Placeholder kinds: no archive, no connection, hidden, no authorization, or archive ended.
 */
namespace Brirarel.Models
{
    public enum PlaceholderType
    {
        NoArchive, NoConnection, Hidden, NoAuthorization, ArchiveEnded
    }
}
