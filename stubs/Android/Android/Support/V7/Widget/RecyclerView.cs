// Stand-in for Android.Support.V7.Widget.RecyclerView: a layout pass (the next one after SetAdapter, as on Android) creates and binds a holder for every item
// (reusing holders per view type), keeps their item views as children and positions them through the layout manager;
// Notify* calls update the holders as RecyclerView does (insert/remove/move keep the other holders).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1, ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2;
        public const long NoId = -1;
        Adapter adapter;
        LayoutManager layout;
        internal readonly List<ViewHolder> Holders = new List<ViewHolder>();
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        bool inLayout;
        float lastX, lastY, downX, downY;
        bool dragging;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ScrollState { get; private set; }
        internal int Offset;

        public Adapter GetAdapter() => adapter;
        public LayoutManager GetLayoutManager() => layout;
        public void SetLayoutManager(LayoutManager layout)
        {
            this.layout = layout;
            if (layout != null) layout.Recycler = this;
            foreach (var h in Holders) h.ItemView.LayoutParameters = GenerateLayoutParams(h.ItemView.LayoutParameters);
            RequestLayout();
        }

        public void SetAdapter(Adapter adapter)
        {
            this.adapter?.Views.Remove(this);
            RemoveAllViews();
            Holders.Clear();
            Offset = 0;
            this.adapter = adapter;
            if (adapter == null) return;
            adapter.Views.Add(this);
            rebindPending = true;
            Standin.Looper.Post(() => { if (rebindPending) Rebind(); }, 0, this);
            RequestLayout();
        }

        bool rebindPending;

        public void AddItemDecoration(ItemDecoration decor) { decorations.Add(decor); RequestLayout(); }
        /// <summary>
        /// No layout is requested here, so the offsets of the removed decoration stay until the
        /// next layout. The real RecyclerView requests one at once.
        /// </summary>
        public void RemoveItemDecoration(ItemDecoration decor) => decorations.Remove(decor);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) =>
            layout?.GenerateLayoutParams(Context, attrs) ?? new LayoutParams(Context, attrs);
        ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams lp) =>
            lp == null ? layout?.GenerateDefaultLayoutParams() ?? new LayoutParams(-2, -2) : layout?.GenerateLayoutParams(lp) ?? new LayoutParams(lp);

        ViewHolder Create(int position, List<ViewHolder> pool)
        {
            int type = adapter.GetItemViewType(position);
            var holder = pool?.FirstOrDefault(h => h.ItemViewType == type);
            if (holder != null) pool.Remove(holder);
            else holder = adapter.CreateViewHolder(this, type);
            return holder;
        }

        void Attach(ViewHolder h, int index)
        {
            if (h.ItemView.Parent is ViewGroup p && p != this) p.RemoveView(h.ItemView);
            if (!(h.ItemView.LayoutParameters is LayoutParams)) h.ItemView.LayoutParameters = GenerateLayoutParams(h.ItemView.LayoutParameters);
            if (h.ItemView.Parent == null) AddView(h.ItemView, index);
        }

        internal void Rebind()
        {
            rebindPending = false;
            if (adapter == null) return;
            var pool = Holders.ToList();
            foreach (var h in pool) h.Owner = null;
            Holders.Clear();
            RemoveAllViews();
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                var h = Create(i, pool);
                Holders.Add(h);
                h.Owner = this;
                h.LayoutPosition = i;
                Attach(h, i);
                adapter.BindViewHolder(h, i);
            }
            RequestLayout();
        }

        internal void Update(char kind, int start, int count, int to = 0, Java.Lang.Object payload = null)
        {
            // A notification during layout is turned into a posted full rebind here. The real
            // RecyclerView throws IllegalStateException when the adapter notifies while it is
            // computing a layout.
            if (inLayout) { Standin.Looper.Post(Rebind, 0, this); return; }
            switch (kind)
            {
                case 'c':
                    for (int i = start; i < start + count && i < Holders.Count; i++)
                    {
                        if (Holders[i].ItemViewType != adapter.GetItemViewType(i))
                        {
                            var old = Holders[i];
                            RemoveView(old.ItemView);
                            Holders[i] = Create(i, null);
                            Holders[i].Owner = this;
                            Attach(Holders[i], i);
                        }
                        Holders[i].LayoutPosition = i;
                        adapter.BindViewHolder(Holders[i], i, payload == null ? new List<Java.Lang.Object>() : new List<Java.Lang.Object> { payload });
                    }
                    break;
                case 'i':
                    for (int i = start; i < start + count; i++)
                    {
                        var h = Create(i, null);
                        h.Owner = this;
                        Holders.Insert(i, h);
                        Attach(h, i);
                    }
                    Renumber();
                    for (int i = start; i < start + count; i++) adapter.BindViewHolder(Holders[i], i);
                    break;
                case 'r':
                    for (int i = 0; i < count && start < Holders.Count; i++)
                    {
                        var h = Holders[start];
                        Holders.RemoveAt(start);
                        RemoveView(h.ItemView);
                        h.Owner = null;
                    }
                    Renumber();
                    break;
                case 'm':
                    var moved = Holders[start];
                    Holders.RemoveAt(start);
                    Holders.Insert(to, moved);
                    RemoveView(moved.ItemView);
                    AddView(moved.ItemView, to);
                    Renumber();
                    break;
                // Data-set changes rebind every holder at once here. The real NotifyDataSetChanged
                // only marks the holders invalid and rebinds them on the next layout pass.
                default: Rebind(); return;
            }
            RequestLayout();
        }

        void Renumber() { for (int i = 0; i < Holders.Count; i++) Holders[i].LayoutPosition = i; }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (rebindPending) Rebind();
            inLayout = true;
            // With no layout manager the items are still laid out here, as a vertical
            // LinearLayoutManager would place them. The real RecyclerView skips layout and logs
            // that no layout manager is attached.
            try
            {
                var state = new State { ItemCount = adapter?.ItemCount ?? 0 };
                foreach (var h in Holders)
                {
                    var rect = new Rect();
                    foreach (var d in decorations) d.GetItemOffsets(rect, h.ItemView, this, state);
                    h.Decor = rect;
                }
                (layout ?? new LinearLayoutManager(Context)).LayoutChildren(this, r - l, b - t);
            }
            finally { inLayout = false; }
        }

        public ViewHolder GetChildViewHolder(View child) => Holders.FirstOrDefault(h => h.ItemView == child);
        public ViewHolder FindContainingViewHolder(View view)
        {
            var item = FindContainingItemView(view);
            return item == null ? null : GetChildViewHolder(item);
        }
        public View FindContainingItemView(View view)
        {
            while (view != null && view.Parent != this) view = view.Parent as View;
            return view;
        }
        public ViewHolder FindViewHolderForLayoutPosition(int position) => position >= 0 && position < Holders.Count ? Holders[position] : null;
        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.AdapterPosition ?? NoPosition;
        public int GetChildLayoutPosition(View child) => GetChildViewHolder(child)?.LayoutPosition ?? NoPosition;

        public void ScrollToPosition(int position) => layout?.ScrollToPosition(position);
        public override void ScrollTo(int x, int y) { }
        public new void ScrollBy(int dx, int dy)
        {
            // With no layout manager this scrolls vertically. The real RecyclerView logs an error
            // and ignores the call.
            bool vertical = layout == null || layout.CanScrollVertically();
            int delta = vertical ? dy : dx;
            int max = Math.Max(0, (layout?.ContentSize ?? 0) - (vertical ? Height : Width));
            int next = Math.Max(0, Math.Min(max, Offset + delta));
            if (next == Offset) return;
            int moved = next - Offset;
            Offset = next;
            RequestLayout();
            OnLayout(false, Left, Top, Right, Bottom);
            for (var p = Parent; p != null; p = p.Parent)
                if (p is Android.Support.Design.Widget.CoordinatorLayout c) c.NestedScroll(this, vertical ? 0 : moved, vertical ? moved : 0);
            foreach (var v in Standin.ViewDump.Walk(RootView)) v.ObserverOrNull?.DispatchScrollChanged();
        }

        void SetScrollState(int state)
        {
            if (ScrollState == state) return;
            ScrollState = state;
        }

        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            // A drag starts once the finger moves more than 24 pixels from the down point on
            // either axis. The real RecyclerView uses the scaled touch slop from ViewConfiguration
            // and checks only the axes the layout manager can scroll.
            if (e.ActionMasked == MotionEventActions.Down) { downX = lastX = e.GetX(); downY = lastY = e.GetY(); dragging = false; }
            else if (e.ActionMasked == MotionEventActions.Move && (Math.Abs(e.GetX() - downX) > 24 || Math.Abs(e.GetY() - downY) > 24)) dragging = true;
            return dragging;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down: lastX = e.GetX(); lastY = e.GetY(); break;
                case MotionEventActions.Move:
                    SetScrollState(ScrollStateDragging);
                    ScrollBy((int)(lastX - e.GetX()), (int)(lastY - e.GetY()));
                    lastX = e.GetX(); lastY = e.GetY();
                    break;
                // Lifting the finger stops scrolling at once with no fling, so ScrollStateSettling
                // is never entered. The real RecyclerView flings with the release velocity and
                // settles.
                default: SetScrollState(ScrollStateIdle); dragging = false; break;
            }
            return true;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Views = new List<RecyclerView>();

            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoId;
            /// <summary>
            /// This is always false here, since no setter exists, so ItemId stays NoId. The real
            /// adapter has SetHasStableIds, and with it on, ItemId carries GetItemId.
            /// </summary>
            public bool HasStableIds { get; private set; }

            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
            {
                var h = OnCreateViewHolder(parent, viewType);
                h.ItemViewType = viewType;
                return h;
            }

            public void BindViewHolder(ViewHolder holder, int position) => BindViewHolder(holder, position, new List<Java.Lang.Object>());
            internal void BindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads)
            {
                holder.LayoutPosition = position;
                holder.ItemId = HasStableIds ? GetItemId(position) : NoId;
                OnBindViewHolder(holder, position, payloads);
            }

            void Each(Action<RecyclerView> a) { foreach (var v in Views.ToList()) a(v); }
            public void NotifyDataSetChanged() => Each(v => v.Update('d', 0, 0));
            public void NotifyItemChanged(int position) => Each(v => v.Update('c', position, 1));
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Each(v => v.Update('c', position, 1, 0, payload));
            public void NotifyItemInserted(int position) => Each(v => v.Update('i', position, 1));
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Each(v => v.Update('i', positionStart, itemCount));
            public void NotifyItemRemoved(int position) => Each(v => v.Update('r', position, 1));
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Each(v => v.Update('r', positionStart, itemCount));
            public void NotifyItemMoved(int fromPosition, int toPosition) => Each(v => v.Update('m', fromPosition, 1, toPosition));
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public View ItemView { get; set; }
            public int ItemViewType { get; internal set; }
            public long ItemId { get; internal set; } = NoId;
            public int LayoutPosition { get; internal set; } = NoPosition;
            public int AdapterPosition => Owner == null ? NoPosition : LayoutPosition;
            public int Position => LayoutPosition;
            internal RecyclerView Owner;
            internal Rect Decor;
            public override string ToString() => GetType().Name + "{position=" + LayoutPosition + "}";
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView Recycler;
            internal int ContentSize;

            protected LayoutManager() { }
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public int ChildCount => Recycler?.ChildCount ?? 0;
            public int ItemCount => Recycler?.GetAdapter()?.ItemCount ?? 0;
            public View GetChildAt(int index) => Recycler?.GetChildAt(index);
            public int Width => Recycler?.Width ?? 0;
            public int Height => Recycler?.Height ?? 0;
            public virtual bool CanScrollVertically() => false;
            public virtual void ScrollToPosition(int position) { }
            public abstract LayoutParams GenerateDefaultLayoutParams();
            public virtual LayoutParams GenerateLayoutParams(Context c, IAttributeSet attrs) => new LayoutParams(c, attrs);
            public virtual LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams lp) => new LayoutParams(lp);
            internal abstract void LayoutChildren(RecyclerView rv, int width, int height);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        }

        public class State : Java.Lang.Object
        {
            public int ItemCount { get; internal set; }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            protected ItemDecoration() { }
            protected ItemDecoration(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) { }
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state) { }
        }
    }
}
