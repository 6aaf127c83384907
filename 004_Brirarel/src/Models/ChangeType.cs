/*
 * Kinds of change to messages: deletion, addition, or content change.
 */
namespace Brirarel.Models
{
    public enum ChangeType
    {
        MessageDeleted,

        MessageAdded,

        ContentChanged
    }
}
