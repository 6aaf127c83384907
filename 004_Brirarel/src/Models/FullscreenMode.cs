/*
 * Whether the fullscreen screen is in realtime or archive mode.
 */
namespace Brirarel.Models
{
    public enum FullscreenMode
    {
        Realtime, Archive
    }
}
