/*
 * Player states: waiting for frames, showing frames, no connection, no authorization, no archive
 * frames, or None.
 */
namespace Brirarel.Models
{
    public enum VideoPlayerState
    {
        WaitingForFrames,

        NoConnection, 

        NoAuthorization,
        
        ShowingFrames,
        
        None,

        NoArchiveFrames
    }
}
