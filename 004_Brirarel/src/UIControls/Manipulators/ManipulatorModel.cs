using System.Drawing;
using Android.Views;
using Common.Util;
using Brirarel.Common.Ptz;
using Brirarel.Models;

namespace Brirarel.UIControls.Manipulators
{
    /// <summary>
    /// Turns track point offsets into PTZ speeds (ManipulatorsUtil) and sends them to the commands
    /// listener: the joystick moves the camera, the slider zooms. A command is repeated by a timer
    /// while the point is held; in continuous mode the first speed goes at once and only a changed
    /// speed is sent again.
    /// </summary>
    public class ManipulatorModel : ITouchListener
    {
        private readonly ManipulatorType _type;
        private readonly bool _stepMode;
        private readonly double _maxOffset;
        private readonly ManipulatorsUtil _manipulatorsUtil;
        private readonly CommandTimer _commandTimer;
        private Point _speed;
        private Point _sentSpeed;

        public ManipulatorModel(ManipulatorType type, bool stepMode, bool supportDiagonalCommand, double maxOffset)
        {
            _type = type;
            _stepMode = stepMode;
            _maxOffset = maxOffset;
            _manipulatorsUtil = new ManipulatorsUtil(type, stepMode, supportDiagonalCommand);
            _commandTimer = new CommandTimer(stepMode);
            _commandTimer.Fire += SendCommand;
        }

        public IPtzCommandsListener CommandsListener { get; set; }

        public void TrackPointStartedMoving(MotionEvent e)
        {
            _speed = _sentSpeed = Point.Empty;
            _commandTimer.Start();
        }

        public void TrackPointMoved(Point offset)
        {
            _speed = _manipulatorsUtil.NormalizeOffset(new PointF(offset.X, offset.Y), _maxOffset);
            if (!_stepMode && _sentSpeed.IsEmpty)
            {
                SendCommand();
            }
        }

        public void TrackPointFinishedMoving()
        {
            _commandTimer.Stop();
            if (_type == ManipulatorType.Joystick)
            {
                CommandsListener?.StopMoving();
            }
            else
            {
                CommandsListener?.StopZooming();
            }
        }

        private void SendCommand()
        {
            var speed = _speed;
            if (speed.IsEmpty || (!_stepMode && speed == _sentSpeed))
            {
                return;
            }

            _sentSpeed = speed;
            if (_type == ManipulatorType.Joystick)
            {
                CommandsListener?.StartMoving(speed);
            }
            else if (_stepMode)
            {
                CommandsListener?.StepZoom(speed.Y > 0);
            }
            else
            {
                CommandsListener?.StartZooming(speed);
            }
        }
    }
}
