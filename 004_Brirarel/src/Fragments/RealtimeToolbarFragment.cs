using System;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Interfaces;
using Brirarel.Models;
using static Localization.CustomLocalization;

namespace Brirarel.Fragments
{
    /// <summary>
    /// Toolbar of live video: archive, PTZ, user scenarios, screenshot and the sound toggle, sent to the
    /// activity as IRealtimeCommandsListener.
    /// </summary>
    public class RealtimeToolbarFragment : ToolbarFragment
    {
        private ToggleButton _soundButton;
        private bool _isSoundAvailable;
        private bool _isSoundEnabled;

        private IRealtimeCommandsListener Listener => Activity as IRealtimeCommandsListener;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_realtime_toolbar, container, false);
            ToolbarButtons[ToolbarButtonType.Archive] = Bind(view, Resource.Id.realtime_toolbar_archive, () => Listener?.OnSwitchToArchive());
            ToolbarButtons[ToolbarButtonType.Ptz] = Bind(view, Resource.Id.realtime_toolbar_ptz, () => Listener?.OnShowPtzJoystickCommand());
            ToolbarButtons[ToolbarButtonType.ShowUserScenarios] = Bind(view, Resource.Id.realtime_toolbar_scenarios, () => Listener?.ShowUserScenariosAsync());
            ToolbarButtons[ToolbarButtonType.Screenshot] = Bind(view, Resource.Id.realtime_toolbar_screenshot, () => Listener?.OnScreenshotCommand());
            _soundButton = view.FindViewById<ToggleButton>(Resource.Id.realtime_toolbar_sound);
            _soundButton.TextOn = Strings.SoundOff;
            _soundButton.TextOff = Strings.SoundOn;
            _soundButton.Click += (sender, args) =>
            {
                _isSoundEnabled = _soundButton.Checked;
                Listener?.OnToggleSoundCommand(_isSoundEnabled);
            };
            SetSoundState(_isSoundAvailable, _isSoundEnabled);
            return view;
        }

        /// <summary>
        /// The toggle shows only for a camera with sound; checked means sound is on, its text names what a tap does.
        /// </summary>
        public void SetSoundState(bool isAvailable, bool isEnabled)
        {
            _isSoundAvailable = isAvailable;
            _isSoundEnabled = isEnabled;
            if (_soundButton == null)
                return;
            _soundButton.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
            _soundButton.Checked = isEnabled;
        }

        internal static AppCompatImageButton Bind(View view, int id, Action command)
        {
            var button = view.FindViewById<AppCompatImageButton>(id);
            button.Click += (sender, args) => command();
            return button;
        }
    }
}
