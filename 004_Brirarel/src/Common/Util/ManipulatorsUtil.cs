/*
 * Turns a drag offset into an integer Point. NormalizeOffset first zeroes each axis inside a dead
 * zone. It then either snaps the direction to fixed steps of 50 or scales each axis by a power
 * curve toward 0 to 100. Without diagonal support only one axis survives, and Y is negated in the
 * result.
 */
using System;
using System.Drawing;

namespace Common.Util
{
	public class ManipulatorsUtil
	{
        /// <summary>
        /// These are angle thresholds in radians: 67.5 degrees with diagonal support and 45
        /// without. Past the threshold a drag counts as vertical.
        /// </summary>
        private const double SeparatorAngleIfManipulatorSupportsDiagonalMovement = 1.1780972450961724;
		private const double SeparatorAngleIfManipulatorDoesNotSupportDiagonalMovement = 0.7853981633974483;
        private readonly bool _stepParams;
		private readonly bool _supportDiagonal;
		private readonly ManipulatorType _manipulatorType;

		public ManipulatorsUtil(ManipulatorType type, bool stepParams, bool supportDiagonal)
		{
			_manipulatorType = type;
			_stepParams = stepParams;
			_supportDiagonal = supportDiagonal;
		}

		public bool IsStepParams()
		{
			return _stepParams;
		}

		public Point NormalizeOffset(PointF offset, double maxOffset)
		{
			// With maxOffset 200 the dead zone is 20 in step mode and 15 otherwise, so an X of 17
			// is zeroed only in step mode.
			var deadZone = _stepParams ? maxOffset * 0.1 : maxOffset * 0.075;
			if (Math.Abs(offset.X) < deadZone)
			{
				offset.X = 0;
			}
			if (Math.Abs(offset.Y) < deadZone)
			{
				offset.Y = 0;
			}
			if (offset.X != 0 || offset.Y != 0)
			{
				return _stepParams ? NormalizeStepOffset(offset) :
					NormalizeContiniousOffset(offset, maxOffset);
			}
			return Point.Empty;
		}

        
		private Point NormalizeStepOffset(PointF offset)
		{
			// When X was zeroed by the dead zone, Y / X is an infinite float and Atan returns plus
			// or minus pi/2, so the vertical branch is taken.
			var angle = Math.Atan(offset.Y / offset.X);
			var sepAngle = _supportDiagonal
				                   ? SeparatorAngleIfManipulatorSupportsDiagonalMovement
				                   : SeparatorAngleIfManipulatorDoesNotSupportDiagonalMovement;
            if (sepAngle < Math.Abs(angle))
			{
				offset.X = 0;
				offset.Y = (float)(50*Math.Sign(offset.Y));
			}
			else if (Math.Abs(angle) > 0.39269908169872414 && _supportDiagonal)
			{
				// This is the diagonal band between 22.5 and 67.5 degrees. A drag of (10, 10)
				// gives angle pi/4, so X = 50 and Y = 50, returned as (50, -50).
				offset.X = (float)(50 * Math.Sign(offset.X));
				offset.Y = offset.X * Math.Sign(angle);
			}
			else
			{
                offset.X = (float)(50 * Math.Sign(offset.X));
				offset.Y = 0;
			}
			return new Point((int)offset.X, -(int)offset.Y);
		}

        
		private Point NormalizeContiniousOffset(PointF offset, double maxOffset)
		{
			offset.X = Interpolation(offset.X, maxOffset);
			offset.Y = Interpolation(offset.Y, maxOffset);
			if (!_supportDiagonal)
			{
				if (Math.Abs(offset.X) > Math.Abs(offset.Y))
				{
					offset.Y = 0;
				}
				else
				{
					offset.X = 0;
				}
			}
			return new Point((int)offset.X, -(int)offset.Y);
		}

		
		private float Interpolation(double value, double maxOffset)
		{
			var p = _manipulatorType == ManipulatorType.Joystick ? 2 : 4;
			var k = (double)100 / (Math.Pow(maxOffset, p));
			// Even powers drop the sign, so it is reapplied. With maxOffset 100 and value 50, a
			// joystick gives 25 and a slider gives round(6.25) = 6.
			return (float) Math.Round(Math.Pow(value, p) * k) * Math.Sign(value);
		}
	}
}
