/*
 * Base class for fragments with a toolbar. Subclasses fill ToolbarButtons, and callers show, hide,
 * enable or disable buttons by type; types that are not registered are ignored. The sound toggle's
 * intended state is kept in fields, so SetSoundState can be called before the view exists.
 * BindSoundButton then applies that stored state once the button is found.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Models;
using static Localization.CustomLocalization;

namespace Brirarel.Fragments
{
    public abstract class ToolbarFragment : RetainableFragment
    {
        /// <summary>
        /// Filled by subclasses. The setters below skip any button type that is not present.
        /// </summary>
        protected readonly Dictionary<ToolbarButtonType, AppCompatImageButton> ToolbarButtons =
            new Dictionary<ToolbarButtonType, AppCompatImageButton>();

        private ToggleButton _soundButton;
        private bool _isSoundAvailable;
        private bool _isSoundEnabled;

        public void SetToolbarButtonVisibility(ToolbarButtonType button, bool isVisible)
        {
            if (!ToolbarButtons.ContainsKey(button))
                return;

            // Gone is used rather than Invisible, so a hidden button also gives up its space in
            // the toolbar layout.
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

            ToolbarButtons[button].Enabled = isEnabled;
        }

        /// <summary>
        /// The toggle shows only for a camera with sound; checked means sound is on, its text names what a tap does.
        /// </summary>
        public void SetSoundState(bool isAvailable, bool isEnabled)
        {
            // The state is stored before the null check, so a call made before binding still takes
            // effect when BindSoundButton runs.
            _isSoundAvailable = isAvailable;
            _isSoundEnabled = isEnabled;
            if (_soundButton == null)
                return;
            _soundButton.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
            _soundButton.Checked = isEnabled;
        }

        protected void BindSoundButton(View view, int id, Action<bool> toggled)
        {
            _soundButton = view.FindViewById<ToggleButton>(id);
            _soundButton.TextOn = Strings.SoundOff;
            _soundButton.TextOff = Strings.SoundOn;
            _soundButton.Click += (sender, args) =>
            {
                // Click fires after the toggle has flipped Checked, so the field and the callback
                // receive the new state. Setting Checked in code does not raise Click, so the
                // callback runs only for user taps.
                _isSoundEnabled = _soundButton.Checked;
                toggled(_isSoundEnabled);
            };
            // Applies any state recorded earlier. With the default false values, the button stays
            // hidden until SetSoundState reports that sound is available.
            SetSoundState(_isSoundAvailable, _isSoundEnabled);
        }
    }
}
