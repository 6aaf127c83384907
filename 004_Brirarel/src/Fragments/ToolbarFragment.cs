using System.Collections.Generic;
using Android.Support.V7.Widget;
using Brirarel.Models;

namespace Brirarel.Fragments
{
    /// <summary>
    /// Base class for fragments with toolbar buttons. Subclasses register their buttons in
    /// ToolbarButtons, and buttons that are not registered are ignored.
    /// </summary>
    public abstract class ToolbarFragment : RetainableFragment
    {
        protected readonly Dictionary<ToolbarButtonType, AppCompatImageButton> ToolbarButtons =
            new Dictionary<ToolbarButtonType, AppCompatImageButton>();

        public void SetToolbarButtonVisibility(ToolbarButtonType button, bool isVisible)
        {
            if (!ToolbarButtons.ContainsKey(button))
                return;

            // Gone is used instead of Invisible so that a hidden button frees its space in the
            // toolbar layout.
            ToolbarButtons[button].Visibility = isVisible ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        public void SetToolbarButtonsVisibility(Dictionary<ToolbarButtonType, bool> buttonsAvailabilityDict)
        {
            foreach (var (button, isAvailable) in buttonsAvailabilityDict)
                SetToolbarButtonVisibility(button, isAvailable);
        }

        public void SetToolbarButtonAvailability(ToolbarButtonType button, bool isEnabled)
        {
            if (!ToolbarButtons.ContainsKey(button))
                return;

            // The button stays visible and only stops taking input.
            ToolbarButtons[button].Enabled = isEnabled;
        }
    }
}
