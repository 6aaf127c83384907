/*
 * A ViewDragHelper callback that reads and writes the swipe layout's state: it captures only the
 * outer view while swiping is enabled, keeps its top fixed, and reports the drag state, border
 * position and open flag back to the layout.
 */
using System;
using Android.Support.V4.Widget;
using Android.Views;

namespace Brirarel.Views
{
	/// <summary>
	/// Lets the outer view slide left over the hidden view, between closed (0) and open
	/// (HorizontalMoveRange), and settles it at the nearer end on release.
	/// </summary>
	public class HorizontalSwipeLayoutDragCallback : ViewDragHelper.Callback
	{
		private readonly HorizontalSwipeLayout _layout;

		public HorizontalSwipeLayoutDragCallback(HorizontalSwipeLayout layout)
		{
			_layout = layout;
		}

		public override bool TryCaptureView(View child, int pointerId)
		{
			return _layout.EnableSwipe && child == _layout.OuterView;
		}

		public override int GetViewHorizontalDragRange(View child)
		{
			return Math.Abs(_layout.HorizontalMoveRange);
		}

		public override int ClampViewPositionHorizontal(View child, int left, int dx)
		{
			// HorizontalMoveRange is negative because the view opens to the left. With a range of
			// -200, left -250 gives -200 and left 30 gives 0.
			return Math.Min(0, Math.Max(_layout.HorizontalMoveRange, left));
		}

		public override int ClampViewPositionVertical(View child, int top, int dy)
		{
			return child.Top;
		}

		public override void OnViewDragStateChanged(int state)
		{
			_layout.DraggingState = state;
		}

		public override void OnViewPositionChanged(View changedView, int left, int top, int dx, int dy)
		{
			_layout.DraggingBorderPosition = left;
			// The layout counts as open only when the view sits exactly at the range.
			_layout.IsOpen = left == _layout.HorizontalMoveRange;
		}

		public override void OnViewReleased(View releasedChild, float xvel, float yvel)
		{
			// A fling to the left opens the view and a fling to the right closes it. With no
			// velocity, the view opens when it is past halfway: with a range of -200, Left -120 is
			// below -100, so it opens.
			var open = xvel < 0 || (xvel == 0 && releasedChild.Left < _layout.HorizontalMoveRange / 2);
			if (_layout.DragHelper.SettleCapturedViewAt(open ? _layout.HorizontalMoveRange : 0, releasedChild.Top))
			{
				_layout.Invalidate();
			}
		}
	}
}
