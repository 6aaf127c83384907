/*
 * Wires the live-video toolbar's image buttons to commands on the hosting activity. Each button is
 * found in the inflated layout and stored under its type in the base class's ToolbarButtons. Its
 * click runs an action that looks up the activity as IRealtimeCommandsListener at the moment of
 * the click.
 */
using System;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Brirarel.Interfaces;
using Brirarel.Models;

namespace Brirarel.Fragments
{
    /// <summary>
    /// Toolbar of live video: archive, PTZ, user scenarios, screenshot and the sound toggle, sent to the
    /// activity as IRealtimeCommandsListener.
    /// </summary>
    public class RealtimeToolbarFragment : ToolbarFragment
    {
        /// <summary>
        /// Resolved on every click, so it follows the current activity. It is null when the
        /// activity does not implement the interface or the fragment is detached, and then the
        /// click does nothing.
        /// </summary>
        private IRealtimeCommandsListener Listener => Activity as IRealtimeCommandsListener;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_realtime_toolbar, container, false);
            ToolbarButtons[ToolbarButtonType.Archive] = Bind(view, Resource.Id.realtime_toolbar_archive, () => Listener?.OnSwitchToArchive());
            ToolbarButtons[ToolbarButtonType.Ptz] = Bind(view, Resource.Id.realtime_toolbar_ptz, () => Listener?.OnShowPtzJoystickCommand());
            ToolbarButtons[ToolbarButtonType.ShowUserScenarios] = Bind(view, Resource.Id.realtime_toolbar_scenarios, () => Listener?.ShowUserScenariosAsync());
            ToolbarButtons[ToolbarButtonType.Screenshot] = Bind(view, Resource.Id.realtime_toolbar_screenshot, () => Listener?.OnScreenshotCommand());
            // The sound button is not stored here. The base class's BindSoundButton hands the new
            // enabled state to the callback.
            BindSoundButton(view, Resource.Id.realtime_toolbar_sound, isEnabled => Listener?.OnToggleSoundCommand(isEnabled));
            return view;
        }

        /// <summary>
        /// Reusable by other toolbars in the assembly. The id must exist in the given view,
        /// otherwise FindViewById gives null and adding the Click handler throws.
        /// </summary>
        internal static AppCompatImageButton Bind(View view, int id, Action command)
        {
            var button = view.FindViewById<AppCompatImageButton>(id);
            button.Click += (sender, args) => command();
            return button;
        }
    }
}
