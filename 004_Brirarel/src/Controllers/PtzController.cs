using Core.Helpers.Ptz;

namespace Brirarel.Controllers
{
    /// <summary>
    /// PTZ commands of the controls, sent through the requester. Steps and focus directions are
    /// signed: zoom in and focus far are positive.
    /// </summary>
    public class PtzController
    {
        private const int ZoomStep = 50;

        private readonly PtzRequester _ptzRequester;

        public PtzController(PtzRequester ptzRequester)
        {
            _ptzRequester = ptzRequester;
        }

        public void StartMove(int pan, int tilt) => _ptzRequester.StartMove(pan, tilt);

        public void StopPtz() => _ptzRequester.Stop();

        public void StartZoom(int speed) => _ptzRequester.StartZoom(speed);

        public void StepZoom(bool zoomIn) => _ptzRequester.StartZoom(zoomIn ? ZoomStep : -ZoomStep);

        public void FocusChange(bool isNear, int speed, int stopTimeOut) =>
            _ptzRequester.StartChangeFocus(isNear ? -speed : speed, stopTimeOut);

        public void AutoFocus() => _ptzRequester.SetAutoFocus();

        public void GoHome() => _ptzRequester.GoHome();

        public void GoToPreset(int presetIndex) => _ptzRequester.GoToPreset(presetIndex);

        public void MoveTo(float x, float y) => _ptzRequester.MoveTo(x, y);
    }
}
