/*
 * A RelativeLayout with an outer view and a hidden inner view that sends touches to a
 * ViewDragHelper and to a gesture detector. A single tap raises OuterViewTapped. DragHelper is
 * created in OnFinishInflate rather than in the constructors, and ComputeScroll keeps its settle
 * animation running frame by frame. DraggingState, IsOpen and IsCollapsed are public state that
 * this class only reads when deciding how to route touches and taps.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Brirarel.UIControls.Helpers;
using Object = Java.Lang.Object;

namespace Brirarel.Views
{
	public class HorizontalSwipeLayout : RelativeLayout, GestureDetector.IOnGestureListener
	{
		private GestureDetectorCompat _detector;

		public ViewDragHelper DragHelper { get; private set; }

		public int DraggingState { get; set; }

		public View HiddenInnerView { get; set; }

		public View OuterView { get; set; }

		public int DraggingBorderPosition { get; set; }

		public int HorizontalMoveRange { get; set; }

		public bool IsOpen { get; set; }

		public event EventHandler OuterViewTapped;

		public bool EnableSwipe { get; set; }

		public bool IsCollapsed { get; set; }

		public HorizontalSwipeLayout(Context context) : base(context)
		{
			Initialize();
		}

		public HorizontalSwipeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public void StartDragging()
		{

		}

		public void StopDraggingToClose()
		{
		}

		/// <summary>
		/// Claims the touch when its x position lies over the hidden inner view, or over the outer
		/// view while collapsed; the y position is never checked.
		/// </summary>
		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			if (IsViewTarget(ev, HiddenInnerView))
            {
				return true;
            }

			if(IsViewTarget(ev, OuterView) && IsCollapsed)
            {
				return true;
            }

            return false;
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			try
			{
				_detector.OnTouchEvent(e);
				
				// The detector sees every event, but the drag helper gets events only over the
				// outer view or while a drag or settle is running, so a drag continues after the
				// finger leaves the outer view.
				if (IsViewTarget(e, OuterView) || IsMoving())
				{
					DragHelper.ProcessTouchEvent(e);
					return true;
				}
			}
			catch (Exception)
			{

			}

			// Also reached when any exception is thrown above, since the catch is empty.
			return base.OnTouchEvent(e);
		}

		public override void ComputeScroll()
		{
			try
            {
				// ContinueSettling(true) advances the settle by one step; posting an invalidation
				// brings ComputeScroll back until it returns false.
				if (DragHelper.ContinueSettling(true))
				{
					ViewCompat.PostInvalidateOnAnimation(this);
				}
			}
			catch (Exception)
            {

            }
		}

		public bool IsMoving()
		{
			return DraggingState == ViewDragHelper.StateDragging || DraggingState == ViewDragHelper.StateSettling;
		}

		protected override void OnFinishInflate()
		{
			DragHelper = ViewDragHelper.Create(this, 1f, new HorizontalSwipeLayoutDragCallback(this));
			IsOpen = false;
			EnableSwipe = true;

			base.OnFinishInflate();
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			// HiddenInnerView must be assigned before the first size change. The move range is the
			// negative height, so h = 120 gives -120.
			HiddenInnerView.LayoutParameters.Height = h;
			HorizontalMoveRange = -h;

			base.OnSizeChanged(w, h, oldw, oldh);
		}

		/// <summary>
		/// Uses screen coordinates and strict bounds; a view at x = 100 with width 200 counts
		/// touches from 101 to 299.
		/// </summary>
		private bool IsViewTarget(MotionEvent ev, View view)
		{
			var viewPos = new int[2];
			view.GetLocationOnScreen(viewPos);

			int startX = viewPos[0];
			int endX = viewPos[0] + view.MeasuredWidth;
			int touchX = (int)ev.RawX;

			return touchX > startX && touchX < endX;
		}

		private void Initialize()
		{
			IsCollapsed = true;
			IsOpen = false;
			EnableSwipe = true;
			DraggingState = ViewDragHelper.StateIdle;
			
			_detector = new GestureDetectorCompat(Context, this);
		}

		private void RaiseOuterViewTapped()
		{
			// Taps are ignored while open, or while DraggingBorderPosition differs from the
			// StateIdle constant.
			if (IsOpen || DraggingBorderPosition != ViewDragHelper.StateIdle)
			{
				return;
			}

			OuterViewTapped?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Returning true from OnDown keeps the detector tracking the gesture, so OnSingleTapUp can
		/// fire.
		/// </summary>
		public bool OnDown(MotionEvent e)
		{
			return true;
		}

		public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
		{
			return true;
		}

		public void OnLongPress(MotionEvent e)
		{
		}

		public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
		{
			return true;
		}

		public void OnShowPress(MotionEvent e)
		{
		}

		public bool OnSingleTapUp(MotionEvent e)
		{
			RaiseOuterViewTapped();

			return true;
		}
	}
}
