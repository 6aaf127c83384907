/*
 * A fragment that holds the PTZ controls. OnCreateView binds the buttons and creates
 * PtzControlsPresenter with this fragment as its IPtzView. Through that view the presenter adds
 * manipulators, shows presets, switches move-to mode and sets button visibility. Each manipulator
 * gets this fragment as its commands listener, and every command it sends is forwarded to the
 * presenter. Taps on the video reach OnSingleTap and become move-to commands only while move-to
 * mode is on.
 */
using System;
using System.Drawing;
using Android.Support.V7.Widget;
using Android.OS;
using Android.Views;
using Android.Widget;
using Common.Helpers;
using Brirarel.Common.Ptz;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Presenters;
using Brirarel.UIControls.Manipulators;
using Brirarel.Util.Extensions;
using Brirarel.Util.UIHelpers;
using Manager;
using static Localization.CustomLocalization;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Brirarel.Fragments
{
    /// <summary>
    /// Toolbar of PTZ mode for one camera: the joystick and zoom slider that its capabilities allow, back to live,
    /// centring on a tapped point, home, presets and focus, all sent to PtzControlsPresenter.
    /// </summary>
    public class PtzToolbarFragment : ToolbarFragment, IPtzView, IPtzCommandsListener, IVideoDisplayTouchListener
    {
        private ChannelConnectionParams _connectionParams;
        private PtzControlsPresenter _presenter;
        private FrameLayout _manipulators;
        /// <summary>
        /// The flag is switched only by ToggleMoveToMode, and the move-to button's Selected state
        /// mirrors it.
        /// </summary>
        private bool _isMoveToMode;

        /// <summary>
        /// The manipulators are sized from the activity's display size at the moment they are
        /// built.
        /// </summary>
        private Size DisplaySize => new Size(Activity.GetDisplaySize().Width, Activity.GetDisplaySize().Height);

        public static PtzToolbarFragment NewInstance(ChannelConnectionParams connectionParams)
        {
            return new PtzToolbarFragment {_connectionParams = connectionParams};
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_ptz_toolbar, container, false);
            _manipulators = view.FindViewById<FrameLayout>(Resource.Id.ptz_toolbar_manipulators);
            // Going back to live is handled by the activity, not the presenter, and is dropped if
            // the activity does not implement IArchiveCommandsListener.
            ToolbarButtons[ToolbarButtonType.Realtime] = Bind(view, Resource.Id.ptz_toolbar_realtime, () => (Activity as IArchiveCommandsListener)?.OnSwitchToRealtime());
            // These handlers read _presenter only when tapped, so it may be created after the
            // buttons are bound.
            ToolbarButtons[ToolbarButtonType.MoveToButton] = Bind(view, Resource.Id.ptz_toolbar_moveto, () => _presenter.OnToggleMoveToMode());
            ToolbarButtons[ToolbarButtonType.GoHomeButton] = Bind(view, Resource.Id.ptz_toolbar_home, () => _presenter.OnGoHome());
            ToolbarButtons[ToolbarButtonType.PresetsButton] = Bind(view, Resource.Id.ptz_toolbar_presets, () => _presenter.OnShowPresets());
            ToolbarButtons[ToolbarButtonType.FocusNearButton] = Bind(view, Resource.Id.ptz_toolbar_focus_near, () => _presenter.OnFocusNear());
            ToolbarButtons[ToolbarButtonType.FocusFarButton] = Bind(view, Resource.Id.ptz_toolbar_focus_far, () => _presenter.OnFocusFar());
            ToolbarButtons[ToolbarButtonType.FocusAutoButton] = Bind(view, Resource.Id.ptz_toolbar_focus_auto, () => _presenter.OnAutoFocus());
            _presenter = new PtzControlsPresenter(this, _connectionParams, ApplicationManager.Log);
            return view;
        }

        public void ShowJoystick(ManipulatorCreationParams manipulatorParams)
        {
            // Nothing is added when the camera cannot move.
            if (manipulatorParams.SupportMoving)
                AddManipulator(() => new Joystick(Activity, DisplaySize, manipulatorParams.StepMovingMode, manipulatorParams.SupportDiagonalMoving) {Id = Resource.Id.ptz_joystick});
        }

        public void ShowSlider(ManipulatorCreationParams manipulatorParams)
        {
            if (manipulatorParams.SupportZooming)
                AddManipulator(() =>
                {
                    var slider = new Slider(Activity, DisplaySize, manipulatorParams.StepZoomMode) {Id = Resource.Id.ptz_slider};
                    // The slider's step buttons call the presenter directly; its continuous zoom
                    // goes through the commands listener.
                    slider.ZoomBtnClick += _presenter.OnStepZoom;
                    return slider;
                });
        }

        void IPtzView.SetToolbarButtonVisibility(ToolbarButtonType button, bool isVisible)
        {
            // The explicit implementation moves the base visibility change onto the UI thread and
            // drops it when the fragment is detached.
            Activity?.RunOnUiThread(() => SetToolbarButtonVisibility(button, isVisible));
        }

        public void ShowPresets(string[] presets)
        {
            // A null list shows an empty dialog. A tap passes the preset's index in the list.
            new AlertDialog.Builder(Activity)
                .SetTitle(Strings.Presets)
                .SetItems(presets ?? new string[0], (sender, args) => _presenter.OnGoToPreset(args.Which))
                .Show();
        }

        public void ToggleMoveToMode()
        {
            _isMoveToMode = !_isMoveToMode;
            ToolbarButtons[ToolbarButtonType.MoveToButton].Selected = _isMoveToMode;
            // A toast is shown only when the mode is switched on.
            if (_isMoveToMode)
                ToastFactory.CreateToast(Activity, Strings.MoveTo).Show();
        }

        /// <summary>
        /// In move-to mode a tap on the video centres the camera on that point.
        /// </summary>
        public void OnSingleTap(Point tapPosition, Size videoDisplaySize)
        {
            // Outside move-to mode, taps are ignored here.
            if (_isMoveToMode)
                _presenter.OnMoveTo(tapPosition, videoDisplaySize);
        }

        public void StartMoving(Point speed) => _presenter.OnJoystickMoved(speed);

        /// <summary>
        /// Stopping a move and stopping a zoom both end in the same presenter call.
        /// </summary>
        public void StopMoving() => _presenter.OnManipulatorStopped();

        public void StartZooming(Point speed) => _presenter.OnContiniousZoom(speed);

        public void StopZooming() => _presenter.OnManipulatorStopped();

        public void StepZoom(bool zoomIn) => _presenter.OnStepZoom(zoomIn);

        /// <summary>
        /// The manipulators send no move-to: it comes from a tap on the video (OnSingleTap).
        /// </summary>
        public void MoveTo(double dX, double dY)
        {
        }

        /// <summary>
        /// The capabilities arrive on a worker thread: the manipulator is built on the UI thread.
        /// </summary>
        private void AddManipulator(Func<Manipulator> create)
        {
            Activity?.RunOnUiThread(() =>
            {
                // The manipulator is created inside the UI-thread action, since it is a view.
                var manipulator = create();
                // The listener is set before the view is added, so its first commands reach this
                // fragment.
                manipulator.Model.CommandsListener = this;
                _manipulators.AddView(manipulator);
            });
        }

        private static AppCompatImageButton Bind(View view, int id, Action command)
        {
            var button = view.FindViewById<AppCompatImageButton>(id);
            // The returned button is stored in ToolbarButtons, where SetToolbarButtonVisibility
            // and ToggleMoveToMode can reach it.
            button.Click += (sender, args) => command();
            return button;
        }
    }
}
