/*
 * Presenter for one camera's PTZ controls. View gestures become PtzController calls. The
 * PtzRequester, built from the channel's server parameters and channel id, fetches capabilities
 * and presets, and its events decide which controls the view shows.
 */
using System;
using System.Drawing;
using Common.Helpers;
using Core.DeviceInfo;
using Core.Helpers.Logger;
using Core.Helpers.Ptz;
using Core.PushNotification;
using Brirarel.Controllers;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Network;
using Brirarel.Util;

namespace Brirarel.Presenters
{
    public class PtzControlsPresenter
    {
        private readonly IPtzView _ptzView;
        private readonly PtzRequester _ptzRequester;
        private readonly PtzController _controller;
        public PtzControlsPresenter(IPtzView ptzView, ChannelConnectionParams connectionParams, ILogger logger)
        {
            _ptzView = ptzView;
            var connParams = connectionParams.ServerParams;
            var channelParams = connectionParams.ChannelParams;

            // PtzRequester receives the asynchronous client before the synchronous one, then the
            // thread pool.
            var ptzClient = new AndroidWebClient();
            var ptzAsyncClient = new AndroidWebClient();
            var threadPool = new AndroidThreadPool();
            _ptzRequester = new PtzRequester(connParams, channelParams.ChannelId, logger, ptzAsyncClient, ptzClient, threadPool);
            // These handlers update the view when the requester reports capabilities or presets.
            _ptzRequester.GotPtzCaps += PtzRequesterOnGotPtzCaps;
            _ptzRequester.GotPtzPresets += PtzRequesterOnGotPtzPresets;

            _controller = new PtzController(_ptzRequester);
        }
        public void OnGoToPreset(int presetIndex)
        {
            _controller.GoToPreset(presetIndex);
        }
        public void OnShowPresets()
        {
            _ptzView.ShowPresets(_ptzRequester.Presets);
        }
        public void OnJoystickMoved(Point point)
        {
            _controller.StartMove(point.X, point.Y);
        }
        public void OnManipulatorStopped()
        {
            _controller.StopPtz();
        }
        public void OnContiniousZoom(Point point)
        {
            // Only the vertical component drives continuous zoom; X is ignored.
            _controller.StartZoom(point.Y);
        }
        public void OnStepZoom(bool zoomIn)
        {
            _controller.StepZoom(zoomIn);
        }
        public void OnFocusNear()
        {
            // Near and far focus pass the same two numeric arguments and differ only in the
            // direction flag.
            _controller.FocusChange(true, 25, 300);
        }
        public void OnFocusFar()
        {
            _controller.FocusChange(false, 25, 300);
        }
        public void OnAutoFocus()
        {
            _controller.AutoFocus();
        }
        public void OnGoHome()
        {
            _controller.GoHome();
        }

        public void OnToggleMoveToMode()
        {
            _ptzView.ToggleMoveToMode();
        }
        /// <summary>
        /// Converts the touch point into fractions of the display size. Example: a touch at (320,
        /// 90) on a 640x360 display gives (0.5, 0.25). A zero width or height gives infinity or
        /// NaN, since this is float division.
        /// </summary>
        public void OnMoveTo(Point touchPosition, Size videoDisplaySize)
        {
            var relativeX = (float)touchPosition.X / videoDisplaySize.Width;
            var relativeY = (float)touchPosition.Y / videoDisplaySize.Height;
            _controller.MoveTo(relativeX, relativeY);
        }

        private void PtzRequesterOnGotPtzPresets(object sender, EventArgs eventArgs)
        {
            _ptzView.SetToolbarButtonVisibility(ToolbarButtonType.PresetsButton, true);
        }
        /// <summary>
        /// Nothing is shown when capabilities are missing. The continuous-moving and
        /// continuous-zoom support flags are negated before being passed to
        /// ManipulatorCreationParams, and the same params drive both the joystick and the slider.
        /// </summary>
        private void PtzRequesterOnGotPtzCaps(object sender, EventArgs eventArgs)
        {
            PtzCapabilities caps = _ptzRequester.PtzCapabilities;
            if (caps == null)
            {
                return;
            }
            var coreParams = new ManipulatorCreationParams(caps.SupportMoving, caps.ZoomSupports, 
                !caps.ContiniousMovingSupports, caps.SupportDiagonalMoving, !caps.ContiniousZoomSupports);
            _ptzView.ShowJoystick(coreParams);
            _ptzView.ShowSlider(coreParams);
        }
    }
}
