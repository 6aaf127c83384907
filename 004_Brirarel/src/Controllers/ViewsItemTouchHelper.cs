/*
 * An ItemTouchHelper callback that allows vertical drags only. It swaps adapter items on every
 * step of a drag and remembers where the drag began, so ClearView can report the whole move once.
 */
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Brirarel.UIControls.Adapters;

namespace Brirarel.Controllers
{
    /// <summary>
    /// Long-press drag up or down reorders the views; the adapter is told the start and end
    /// positions when the item is dropped.
    /// </summary>
    internal class ViewsItemTouchHelper : ItemTouchHelper.Callback
    {
        private readonly ViewsAdapter _adapter;
        /// <summary>
        /// -1 means no drag is in progress.
        /// </summary>
        private int _dragStartPosition = -1;

        public ViewsItemTouchHelper(ViewsAdapter adapter)
        {
            _adapter = adapter;
        }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            return MakeMovementFlags(ItemTouchHelper.Up | ItemTouchHelper.Down, 0);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // Only the first step of a drag records its origin. For example, dragging row 2 to row
            // 5 swaps 2-3, 3-4 and 4-5, then reports OnDragEnded(2, 5).
            if (_dragStartPosition == -1)
            {
                _dragStartPosition = viewHolder.AdapterPosition;
            }

            _adapter.SwapItems(viewHolder.AdapterPosition, target.AdapterPosition);
            return true;
        }

        /// <summary>
        /// The swipe flags are zero, so no swipe reaches here.
        /// </summary>
        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }

        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            base.ClearView(recyclerView, viewHolder);
            // ClearView also runs when an item is released without moving; the start is then -1.
            _adapter.OnDragEnded(_dragStartPosition, viewHolder.AdapterPosition);
            // The reset lets the next drag record its own start.
            _dragStartPosition = -1;
        }
    }
}
