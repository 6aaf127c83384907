/*
 * A ViewDragHelper callback for the multipicture grid. It captures any MultipictureCell while
 * dragging is enabled and keeps the cell fully inside the grid's bounds. It stores the cell's
 * position when it is captured and reports that same start position in both CellCaptured and
 * CellReleased. It also writes the drag state back to the view.
 */
using System;
using Android.Support.V4.Widget;
using Android.Views;
using Brirarel.Models;

namespace Brirarel.Views.Multipicture
{
    /// <summary>
    /// Lets one cell at a time be dragged inside the grid; reports where the drag started when
    /// the cell is captured and released.
    /// </summary>
    public sealed class MultipictureDragCallback : ViewDragHelper.Callback
    {
        private readonly MultipictureView _multipictureView;
        /// <summary>
        /// The start position, set on capture and reused on release, so handlers of the release can
        /// return the cell or swap it from where it began.
        /// </summary>
        private float _initialX;
        private float _initialY;

        public MultipictureDragCallback(MultipictureView multipictureView)
        {
            _multipictureView = multipictureView;
        }

        public event EventHandler<MultipictureCellDraggingEventArgs> CellCaptured;
        public event EventHandler<MultipictureCellDraggingEventArgs> CellReleased;

        public bool DraggingEnabled { get; set; } = true;

        public override bool TryCaptureView(View child, int pointerId)
        {
            return DraggingEnabled && child is MultipictureCell;
        }

        public override void OnViewCaptured(View capturedChild, int activePointerId)
        {
            _initialX = capturedChild.GetX();
            _initialY = capturedChild.GetY();
            // The cast holds for cells captured through TryCaptureView, which admits only
            // MultipictureCell children.
            CellCaptured?.Invoke(this, new MultipictureCellDraggingEventArgs((MultipictureCell)capturedChild, _initialX, _initialY));
        }

        public override void OnViewReleased(View releasedChild, float xvel, float yvel)
        {
            CellReleased?.Invoke(this, new MultipictureCellDraggingEventArgs((MultipictureCell)releasedChild, _initialX, _initialY));
        }

        public override void OnViewDragStateChanged(int state)
        {
            _multipictureView.DraggingState = state;
        }

        public override int GetViewHorizontalDragRange(View child)
        {
            // ViewDragHelper treats a child as draggable in a direction only when the range for
            // that direction is above zero, so a cell as wide as the grid cannot move sideways.
            return _multipictureView.Width - child.Width;
        }

        public override int GetViewVerticalDragRange(View child)
        {
            return _multipictureView.Height - child.Height;
        }

        public override int ClampViewPositionHorizontal(View child, int left, int dx)
        {
            // With a grid 1000 wide and a cell 400 wide, left is held within 0 to 600, so 700
            // gives 600 and -50 gives 0.
            return Math.Max(0, Math.Min(left, _multipictureView.Width - child.Width));
        }

        public override int ClampViewPositionVertical(View child, int top, int dy)
        {
            return Math.Max(0, Math.Min(top, _multipictureView.Height - child.Height));
        }
    }
}
