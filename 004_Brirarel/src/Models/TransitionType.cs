/*
 * Target of a transition: realtime or archive.
 */
namespace Brirarel.Models
{
    public enum TransitionType
    {
        Realtime, Archive
    }
}
