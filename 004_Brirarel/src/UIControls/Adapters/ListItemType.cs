/*
 * Kinds of list entry: None, and player options such as archive, sound, screenshot and zoom. They
 * also include date, time and speed selectors, one entry per grid layout including both custom
 * ones, and log error, stream switching, move-to, home, presets and focus actions.
 */
namespace Brirarel.UIControls.Adapters
{
    public enum ListItemType
    {
        None,

        Archive, 

        Sound,

        ScreenShot,

        Zoom,

        SelectionDate,

        SelectionTime,

        SelectionSpeed,

        TwoCamGrid,

        FourCamGrid,

        SixCamGrid,
        SixCustomCamGrid,

        EightCamGrid,
        EightCustomCamGrid,

        FifCamGrid,

		LogError,

		SwitchVideoStream,

        MoveToMode,

        HomePosition,

        Presets,
        
        FocusAuto,

        FocusNear,

        FocusFar
    }
}
