/*
 * PTZ view contract: show a joystick or slider from creation parameters, list presets, toggle
 * move-to mode, and show or hide toolbar buttons.
 */
using Brirarel.Models;

namespace Brirarel.Interfaces
{
    public interface IPtzView
    {
        void ShowJoystick(ManipulatorCreationParams manipulatorParams);

        void ShowSlider(ManipulatorCreationParams manipulatorParams);

        void SetToolbarButtonVisibility(ToolbarButtonType button, bool isVisible);

        void ShowPresets(string[] presets);

        void ToggleMoveToMode();
    }
}
