/*
 * Lays out picture cells in a grid and turns touches into cell taps, long presses and
 * drag-and-drop swaps. Each touch goes first to a gesture detector, and only events it leaves
 * unconsumed reach the ViewDragHelper. The drag callback reports capture and release. While a cell
 * is captured it is drawn above the others. On release it is swapped with the cell whose center is
 * nearest its own, exchanging layout parameters and child order before CellsSwapped reports both
 * indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Manager;
using Brirarel.Models;
using Brirarel.UIControls.Helpers;
using ViewDragHelper = Android.Support.V4.Widget.ViewDragHelper;

namespace Brirarel.Views.Multipicture
{
    public sealed class MultipictureView : GridLayout, GestureDetector.IOnGestureListener
    {
        private const float DragHelperSensitivity = 1.0f;

        private MultipictureDragCallback _dragCallback;
        private ViewDragHelper _dragHelper;
        private GestureDetectorCompat _gestureDetector;

        /// <summary>
        /// Read only by ReinitializeGestureDetectors, so a change takes effect on its next call.
        /// </summary>
        public bool IsDraggingEnabled { get; set; } = true;

        /// <summary>
        /// No constructor creates a drag helper; dragging works only after
        /// ReinitializeGestureDetectors runs.
        /// </summary>
        public MultipictureView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
            DraggingState = ViewDragHelper.StateIdle;
            _gestureDetector = new GestureDetectorCompat(Context, this);
            SetBackgroundColor(Color.Black);
        }

        public MultipictureView(Context context) : base(context)
        {
            DraggingState = ViewDragHelper.StateIdle;
            _gestureDetector = new GestureDetectorCompat(Context, this);
            SetBackgroundColor(Color.Black);
        }

        public MultipictureView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            DraggingState = ViewDragHelper.StateIdle;
            _gestureDetector = new GestureDetectorCompat(Context, this);
            SetBackgroundColor(Color.Black);
        }

        public event EventHandler CellTapped;
        public event EventHandler CellLongPressed;
        public event EventHandler<CellsSwappedEventArgs> CellsSwapped;
        public int DraggingState { get; set; }

        /// <summary>
        /// Returning false, like OnScroll below, leaves down and move events unconsumed, so
        /// OnTouchEvent passes them to the drag helper, which can then capture and move a cell.
        /// </summary>
        public bool OnDown(MotionEvent e)
        {
            return false;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }

        /// <summary>
        /// Reports the cell under the press point, or the first cell when the point lies in no
        /// cell.
        /// </summary>
        public void OnLongPress(MotionEvent e)
        {
            var clickedCell = GetNearestCell(e.GetX(), e.GetY());
            RaiseCellLongPressed(clickedCell);
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        public void OnShowPress(MotionEvent e)
        { }

        /// <summary>
        /// Returning true consumes the tap's up event, so the drag helper does not see it.
        /// </summary>
        public bool OnSingleTapUp(MotionEvent e)
        {
            var clickedCell = GetNearestCell(e.GetX(), e.GetY());
            RaiseCellTapped(clickedCell);

            return true;
        }

        /// <summary>
        /// Returns true when handling succeeds so the view keeps receiving the rest of the gesture;
        /// if handling throws, the base handler gets the event.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            try
            {
                if (!_gestureDetector.OnTouchEvent(e))
                {
                    // The drag helper is null unless ReinitializeGestureDetectors last ran with
                    // dragging enabled, so otherwise only taps and long presses work.
                    _dragHelper?.ProcessTouchEvent(e);
                }

                return true;
            }
            catch (Exception)
            { }

            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Yields only children that are cells, and as a side effect renumbers their Position among
        /// cells: children [cell, non-cell, cell] give positions 0 and 1. Positions change only
        /// when the sequence is actually enumerated.
        /// </summary>
        public IEnumerable<MultipictureCell> GetCells()
        {
            var count = 0;

            for (var i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is MultipictureCell multipictureCell)
                {
                    multipictureCell.Position = count;
                    yield return multipictureCell;
                    count++;
                }
            }
        }

        /// <summary>
        /// Empties each cell's image but keeps the cells in the layout.
        /// </summary>
        public void ClearCells()
        {
            foreach (var cell in GetCells())
            {
                cell.RemoveImage();
            }
        }

        /// <summary>
        /// Call after the cells change; it rebuilds the tap detector and, when dragging is enabled,
        /// a fresh drag callback and helper, else it drops the helper. Old handlers are unsubscribed before disposal so a
        /// discarded callback cannot raise releases twice.
        /// </summary>
        public void ReinitializeGestureDetectors()
        {
            _gestureDetector?.Dispose();
            _gestureDetector = new GestureDetectorCompat(Context, this);

            if (!IsDraggingEnabled)
            {
                _dragHelper?.Dispose();
                _dragHelper = null;
                return;
            }

            if (_dragCallback != null)
            {
                _dragCallback.CellReleased -= OnCellReleased;
                _dragCallback.CellCaptured -= OnCellCaptured;

                _dragCallback.Dispose();
            }

            _dragCallback = new MultipictureDragCallback(this);
            _dragCallback.CellReleased += OnCellReleased;
            _dragCallback.CellCaptured += OnCellCaptured;

            _dragHelper?.Dispose();
            _dragHelper = ViewDragHelper.Create(this, DragHelperSensitivity, _dragCallback);
        }

        protected override void OnFinishInflate()
        {
            // Enabling this makes the framework consult GetChildDrawingOrder, which lifts the
            // dragged cell to the top.
            ChildrenDrawingOrderEnabled = true;

            base.OnFinishInflate();
        }

        /// <summary>
        /// Swaps the captured cell's index into the last drawing slot so it is drawn over every
        /// other child. Example: four children with child 1 captured give the order 0, 3, 2, 1.
        /// With nothing captured, or a captured view that is no longer a child, the default order
        /// is used.
        /// </summary>
        protected override int GetChildDrawingOrder(int childCount, int i)
        {
            var capturedCell = GetCapturedCell();

            if (capturedCell == null)
            {
                return base.GetChildDrawingOrder(childCount, i);
            }

            var capturedCellIndex = IndexOfChild(capturedCell);

            if (capturedCellIndex < 0)
            {
                return base.GetChildDrawingOrder(childCount, i);
            }

            var drawingOrder = new List<int>(Enumerable.Range(0, childCount));
            var lastItem = drawingOrder.Last();
            drawingOrder[drawingOrder.Count - 1] = capturedCellIndex;
            drawingOrder[capturedCellIndex] = lastItem;

            return drawingOrder[i];
        }

        private static void Swap<T>(IList<T> list, int indexA, int indexB)
        {
            var tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
        }

        /// <summary>
        /// Redraws so the new drawing order applies, and sets the callback's DraggingEnabled to
        /// false until release.
        /// </summary>
        private void OnCellCaptured(object sender, MultipictureCellDraggingEventArgs args)
        {
            Invalidate();
            SetDraggingEnabled(false);
        }

        private void OnCellReleased(object sender, MultipictureCellDraggingEventArgs args)
        {
            var cell = args.Cell;
            var x = cell.GetX() + cell.Width / 2.0f;
            var y = cell.GetY() + cell.Height / 2.0f;

            // Requests a layout pass so cells are placed by their layout parameters again.
            RequestLayout();

            // The dragged cell is measured from where it started, so dropping it near its own slot
            // matches itself and nothing is swapped.
            var nearestCell = GetNearestCell(x, y, cell, args.InitialX, args.InitialY);

            if (nearestCell != cell)
            {
                SwapCells(cell, nearestCell);
            }

            SetDraggingEnabled(true);
        }

        /// <summary>
        /// Exchanges the two cells' layout parameters so each takes the other's grid slot, then
        /// re-adds the cells in swapped order so child order matches the layout. The reported
        /// indices are the positions the cells had before the swap.
        /// </summary>
        private void SwapCells(MultipictureCell one, MultipictureCell theOther)
        {
            var allCells = GetCells().ToList();
            var cellIndex = allCells.IndexOf(one);
            var otherCellIndex = allCells.IndexOf(theOther);
            var tmpLayoutParams = one.LayoutParameters;
            one.LayoutParameters = theOther.LayoutParameters;
            theOther.LayoutParameters = tmpLayoutParams;

            Swap(allCells, cellIndex, otherCellIndex);

            RemoveAllViewsInLayout();

            foreach (var cell in allCells)
            {
                AddView(cell);
            }

            Invalidate();

            RaiseCellsSwapped(cellIndex, otherCellIndex);
        }

        private void SetDraggingEnabled(bool enabled)
        {
            _dragCallback.DraggingEnabled = enabled;
        }

        /// <summary>
        /// Compares squared distances to each cell's center, which picks the same cell as true
        /// distances without a square root. On a tie the lowest index wins, and with no cells Min
        /// throws. Example: point (100,100) with centers (40,100) and (170,100) gives 3600 and
        /// 4900, so the first cell.
        /// </summary>
        private MultipictureCell GetNearestCell(float x, float y, MultipictureCell draggingCell,
            float draggingCellInitialX, float draggingCellInitialY)
        {
            var cells = GetCells().ToList();
            var distances = cells.Select(cell =>
            {
                float cellX, cellY;

                if (cell == draggingCell)
                {
                    cellX = draggingCellInitialX + cell.Width / 2.0f;
                    cellY = draggingCellInitialY + cell.Height / 2.0f;
                }
                else
                {
                    cellX = cell.GetX() + cell.Width / 2.0f;
                    cellY = cell.GetY() + cell.Height / 2.0f;
                }

                return (x - cellX) * (x - cellX) + (y - cellY) * (y - cellY);
            });
            var minDistance = distances.Min();
            var minDistanceIndex = distances.ToList().IndexOf(minDistance);

            return cells.ElementAt(minDistanceIndex);
        }

        /// <summary>
        /// Any exception while reading the captured view, including a null drag helper, is logged
        /// and treated as no capture.
        /// </summary>
        private MultipictureCell GetCapturedCell()
        {
            try
            {
                return _dragHelper.CapturedView as MultipictureCell;
            }
            catch (Exception ex)
            {
                ApplicationManager.Log?.LogError(ex, "653D9645-7750-4A89-BE3B-152455B16D72",
                    "Ошибка при перетаскивании ячейки", false);
            }

            return null;
        }

        private void RaiseCellsSwapped(int firstCellIndex, int secondCellIndex)
        {
            var args = new CellsSwappedEventArgs
                {FirstCellIndex = firstCellIndex, SecondCellIndex = secondCellIndex};

            CellsSwapped?.Invoke(this, args);
        }

        /// <summary>
        /// The event's sender is the cell itself, not this view.
        /// </summary>
        private void RaiseCellTapped(MultipictureCell sender)
        {
            CellTapped?.Invoke(sender, EventArgs.Empty);
        }

        private void RaiseCellLongPressed(MultipictureCell sender)
        {
            CellLongPressed?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the first cell whose bounds contain the point. A point in no cell, such as a
        /// gap, falls back to the first cell, and an empty grid makes First throw.
        /// </summary>
        private MultipictureCell GetNearestCell(float x, float y)
        {
            var cells = GetCells().ToList();

            foreach (var cell in cells)
            {
                var left = cell.GetX();
                var top = cell.GetY();
                var right = left + cell.Width;
                var bottom = top + cell.Height;

                var area = new RectF(left, top, right, bottom);

                if (area.Contains(x, y))
                {
                    return cell;
                }
            }

            return cells.First();
        }
    }
}
