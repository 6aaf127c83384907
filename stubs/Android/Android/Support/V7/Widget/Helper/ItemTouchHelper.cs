// Stand-in for Android.Support.V7.Widget.Helper.ItemTouchHelper: a drag or swipe of an item (started by the host's
// driver or StartDrag) goes through the callback's GetMovementFlags / OnMove / OnSwiped / ClearView as on a phone.
using System;
using Android.Runtime;

namespace Android.Support.V7.Widget.Helper
{
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1, Down = 2, Left = 4, Right = 8, Start = 16, End = 32;
        public const int ActionStateIdle = 0, ActionStateSwipe = 1, ActionStateDrag = 2;
        readonly Callback callback;
        RecyclerView recycler;

        public ItemTouchHelper(Callback callback) { this.callback = callback; }
        protected ItemTouchHelper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal static ItemTouchHelper Of(RecyclerView rv) => Standin.ItemTouch.Helpers.TryGetValue(rv, out var h) ? h : null;

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            if (recycler != null) { recycler.RemoveItemDecoration(this); Standin.ItemTouch.Helpers.Remove(recycler); }
            recycler = recyclerView;
            if (recyclerView == null) return;
            recyclerView.AddItemDecoration(this);
            Standin.ItemTouch.Helpers[recyclerView] = this;
        }

        /// <summary>
        /// This only reports the drag selection to the callback. The real StartDrag first checks
        /// the holder's drag flags and then moves the item with the user's finger.
        /// </summary>
        public void StartDrag(RecyclerView.ViewHolder viewHolder) => callback.OnSelectedChanged(viewHolder, ActionStateDrag);

        /// <summary>Stand-in for a finger dragging item <paramref name="from"/> over the items up to <paramref name="to"/>.</summary>
        internal void Drag(int from, int to)
        {
            var holder = recycler.FindViewHolderForLayoutPosition(from);
            int flags = callback.GetMovementFlags(recycler, holder) >> 16 & 0xff;
            bool down = to > from;
            if ((flags & (down ? Down : Up)) == 0) return;
            callback.OnSelectedChanged(holder, ActionStateDrag);
            for (int pos = from; pos != to;)
            {
                var target = recycler.FindViewHolderForLayoutPosition(pos + (down ? 1 : -1));
                if (target == null || !callback.CanDropOver(recycler, holder, target) || !callback.OnMove(recycler, holder, target)) break;
                pos = holder.LayoutPosition;
            }
            callback.OnSelectedChanged(null, ActionStateIdle);
            callback.ClearView(recycler, holder);
        }

        /// <summary>Stand-in for a finger swiping item <paramref name="position"/> away in a direction (Left, Right ...).</summary>
        internal void Swipe(int position, int direction)
        {
            var holder = recycler.FindViewHolderForLayoutPosition(position);
            if ((callback.GetMovementFlags(recycler, holder) >> 8 & 0xff & direction) == 0) return;
            callback.OnSelectedChanged(holder, ActionStateSwipe);
            callback.OnSwiped(holder, direction);
            callback.OnSelectedChanged(null, ActionStateIdle);
            callback.ClearView(recycler, holder);
        }

        public abstract class Callback : Java.Lang.Object
        {
            protected Callback() { }
            protected Callback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => MakeFlag(ActionStateIdle, swipeFlags | dragFlags) | MakeFlag(ActionStateSwipe, swipeFlags) | MakeFlag(ActionStateDrag, dragFlags);
            public static int MakeFlag(int actionState, int directions) => directions << (actionState * 8);
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            public virtual bool CanDropOver(RecyclerView recyclerView, RecyclerView.ViewHolder current, RecyclerView.ViewHolder target) => true;
            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState) { }
            /// <summary>
            /// The base ClearView does nothing here, while the real one resets the translation and
            /// elevation the helper gave the item view.
            /// </summary>
            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) { }
        }
    }
}
