/*
 * Image view that the user drags inside its parent manipulator, reporting the drag to a
 * TrackPointModel and snapping back to the centre on release. The touch listener sends Down, Move
 * and Up or Cancel to three handlers. Down records the raw touch point as the drag origin and, if
 * the model accepts the drag, saves a centred layout to return to. Each Move asks the model for an
 * offset from that origin, turns it into margins relative to the parent's centre and lays the view
 * out there. Up or Cancel ends the drag and restores the saved layout.
 */
using System.Drawing;
using Android.Content;
using Android.Views;
using Android.Widget;
using Brirarel.Models;
using View = Android.Views.View;

namespace Brirarel.UIControls.Manipulators
{
	public class TrackPoint : ImageView, View.IOnTouchListener
	{
		private PointF _trackPointCenter;
		private FrameLayout.LayoutParams _defaultLayoutParams;

		public TrackPoint(Context c, ManipulatorViewParams viewParams) : base(c)
		{
			Model = new TrackPointModel(viewParams.TrackPointMaxOffset);
			LayoutParameters = new FrameLayout.LayoutParams(viewParams.TrackPointSize.Width, viewParams.TrackPointSize.Height, GravityFlags.Center);
			SetImageResource(viewParams.TrackPointImgId);
			SetOnTouchListener(this);
		}

		public TrackPointModel Model { get; }

		public bool Enable { get; set; }

		public void SetMaxOffset(double maxOffset)
		{
			Model.SetMaxOffset(maxOffset);
		}

		/// <summary>
		/// Example: parent width 300, track point width 60 and offset.X 20 give (300 - 60) / 2 + 20
		/// = 140, placing the point 20 px right of centre; outside a Manipulator it returns 0.
		/// </summary>
		protected virtual int GetLocationX(Point offset)
		{
			if (!(Parent is Manipulator parent))
			{
				return 0;
			}

			return (parent.LayoutParameters.Width - LayoutParameters.Width) / 2 + offset.X;
		}

		protected virtual int GetLocationY(Point offset)
		{
			if (!(Parent is Manipulator parent))
			{
				return 0;
			}

			return (parent.LayoutParameters.Height - LayoutParameters.Height) / 2 + offset.Y;
		}

		/// <summary>
		/// Returning true claims the gesture; a disabled point, or any action other than Down,
		/// Move, Up and Cancel, returns false.
		/// </summary>
		bool View.IOnTouchListener.OnTouch(View v, MotionEvent e)
		{
			if (!Enable)
			{
				return false;
			}

			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
					return TrackPointStartedMoving(e);

				case MotionEventActions.Move:
					return TrackPointMoved(e);

				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					return TrackPointFinishedMoving();

				default:
					return false;
			}
		}

		private bool TrackPointStartedMoving(MotionEvent e)
		{
			_trackPointCenter = new PointF(e.RawX, e.RawY);
			Model.TrackPointStartedMoving(e);

			if (Model.IsTrackPointDragging)
			{
				// Saved only when the model accepts the drag; SetNewLocation and
				// SetDefaultLoacation read its width and height, so they depend on an accepted
				// Down having come first.
				_defaultLayoutParams = new FrameLayout.LayoutParams(LayoutParameters.Width, LayoutParameters.Height, GravityFlags.Center);
			}

			return Model.IsTrackPointDragging;
		}

		private bool TrackPointMoved(MotionEvent e)
		{
			// Moves with more than one pointer are ignored and leave the point where it was.
			var result = e.PointerCount == 1 && Model.IsTrackPointDragging;

			if (result)
			{
				var offset = Model.CalculateNormOffset(e, _trackPointCenter);
				var x = GetLocationX(offset);
				var y = GetLocationY(offset);
				SetNewLocation(x, y);

				Model.TrackPointMoved(offset);
			}

			return result;
		}

		private bool TrackPointFinishedMoving()
		{
			var result = Model.IsTrackPointDragging;
			Model.TrackPointFinishedMoving();

			if (result)
			{
				SetDefaultLoacation();
			}

			return result;
		}

		private void SetDefaultLoacation()
		{
			// Calling Layout moves the view at once instead of only on the layout pass that the
			// new parameters request.
			LayoutParameters = _defaultLayoutParams;
			Layout(
				_defaultLayoutParams.LeftMargin, 
				_defaultLayoutParams.TopMargin, 
				_defaultLayoutParams.LeftMargin + _defaultLayoutParams.Width, 
				_defaultLayoutParams.TopMargin + _defaultLayoutParams.Height
			);
		}

		private void SetNewLocation(int x, int y)
		{
			// Writing the margins into the current parameters keeps the dragged position if
			// another layout pass runs before release.
			var lp = LayoutParameters as FrameLayout.LayoutParams;
			lp.LeftMargin = x;
			lp.TopMargin = y;

			Layout(x, y, x + _defaultLayoutParams.Width, y + _defaultLayoutParams.Height);
		}
	}
}
