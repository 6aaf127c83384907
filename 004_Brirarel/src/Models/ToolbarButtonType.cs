/*
 * Toolbar buttons that can be shown or hidden. They cover screenshot, scenarios, PTZ, archive and
 * realtime switching, move-to, home, presets, focus, and archive playback.
 */
namespace Brirarel.Models
{
    public enum ToolbarButtonType
    {
        Screenshot,

        ShowUserScenarios,

        Ptz,

        Archive,

        Realtime,

        MoveToButton,

        GoHomeButton,

        PresetsButton,

        FocusNearButton,

        FocusFarButton,

        FocusAutoButton,
        
        ArchiveForward,

        ArchiveBackward,

        ArchivePause
    }
}
