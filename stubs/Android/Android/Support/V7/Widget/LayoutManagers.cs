// Stand-in for Android.Support.V7.Widget's LinearLayoutManager and GridLayoutManager: items are stacked in a column
// or row (in rows of SpanCount for the grid) after the scroll offset; the visible range comes from their bounds.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0, Vertical = 1;
        int pendingPosition = -1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        protected virtual int Columns => 1;

        public override bool CanScrollVertically() => Orientation == Vertical;
        public override RecyclerView.LayoutParams GenerateDefaultLayoutParams() =>
            Orientation == Horizontal ? new RecyclerView.LayoutParams(-2, -1) : new RecyclerView.LayoutParams(-1, -2);

        public override void ScrollToPosition(int position)
        {
            pendingPosition = position;
            Recycler?.RequestLayout();
        }

        /// <summary>
        /// Every item is measured and laid out here, including those outside the visible area, and
        /// ReverseLayout is never read. The real LinearLayoutManager lays out only the items that
        /// fit, recycling the rest, and fills from the end when reversed.
        /// </summary>
        internal override void LayoutChildren(RecyclerView rv, int width, int height)
        {
            bool vertical = Orientation == Vertical;
            int columns = Math.Max(1, Columns), cross = (vertical ? width - rv.PaddingLeft - rv.PaddingRight : height - rv.PaddingTop - rv.PaddingBottom) / columns;
            int pos = 0, line = 0, col = 0;
            var starts = new int[rv.Holders.Count];
            for (int i = 0; i < rv.Holders.Count; i++)
            {
                var h = rv.Holders[i];
                var v = h.ItemView;
                var lp = v.LayoutParameters as ViewGroup.MarginLayoutParams;
                var d = h.Decor ?? new Android.Graphics.Rect();
                int along = vertical ? v.LayoutParameters?.Height ?? -2 : v.LayoutParameters?.Width ?? -2;
                int across = vertical ? v.LayoutParameters?.Width ?? -1 : v.LayoutParameters?.Height ?? -1;
                if (along < 0) { v.Measure(-2, -2); along = Math.Max(vertical ? v.MeasuredHeight : v.MeasuredWidth, 1); }
                if (across < 0 || columns > 1) across = cross - (vertical ? d.Left + d.Right : d.Top + d.Bottom);
                int mAlong = lp == null ? 0 : vertical ? lp.TopMargin + lp.BottomMargin : lp.LeftMargin + lp.RightMargin;
                starts[i] = pos;
                int x = vertical ? rv.PaddingLeft + col * cross + d.Left + (lp?.LeftMargin ?? 0) : pos + d.Left + (lp?.LeftMargin ?? 0) - rv.Offset;
                int y = vertical ? pos + d.Top + (lp?.TopMargin ?? 0) - rv.Offset : rv.PaddingTop + col * cross + d.Top + (lp?.TopMargin ?? 0);
                int w = vertical ? across : along, hgt = vertical ? along : across;
                v.Measure(View.MeasureSpec.MakeMeasureSpec(w, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(hgt, MeasureSpecMode.Exactly));
                v.Layout(x, y, x + w, y + hgt);
                line = Math.Max(line, along + mAlong + (vertical ? d.Top + d.Bottom : d.Left + d.Right));
                if (++col == columns || i == rv.Holders.Count - 1) { pos += line; line = 0; col = 0; }
            }
            ContentSize = pos;
            if (pendingPosition >= 0)
            {
                int target = pendingPosition < starts.Length ? starts[pendingPosition] : pos;
                pendingPosition = -1;
                int max = Math.Max(0, pos - (vertical ? height : width));
                int offset = Math.Max(0, Math.Min(max, target));
                if (offset != rv.Offset) { rv.Offset = offset; LayoutChildren(rv, width, height); }
            }
        }

        int Find(bool first, bool complete)
        {
            if (Recycler == null) return RecyclerView.NoPosition;
            bool vertical = Orientation == Vertical;
            int size = vertical ? Recycler.Height : Recycler.Width, result = RecyclerView.NoPosition;
            foreach (var h in Recycler.Holders)
            {
                var v = h.ItemView;
                int a = vertical ? v.Top : v.Left, b = vertical ? v.Bottom : v.Right;
                bool visible = complete ? a >= 0 && b <= size : b > 0 && a < size;
                if (!visible) continue;
                if (first) return h.LayoutPosition;
                result = h.LayoutPosition;
            }
            return result;
        }

        public int FindFirstVisibleItemPosition() => Find(true, false);
        public int FindLastVisibleItemPosition() => Find(false, false);
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
        protected GridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SpanCount { get; set; }
        protected override int Columns => SpanCount;

        public override RecyclerView.LayoutParams GenerateDefaultLayoutParams() =>
            Orientation == Horizontal ? new LayoutParams(-2, -1) : new LayoutParams(-1, -2);
        public override RecyclerView.LayoutParams GenerateLayoutParams(Context c, IAttributeSet attrs) => new LayoutParams(c, attrs);
        public override RecyclerView.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams lp) => new LayoutParams(lp);

        public new class LayoutParams : RecyclerView.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        }
    }

    /// <summary>
    /// This draws no divider and adds no item offsets, as it has no GetItemOffsets or OnDraw
    /// override. The real DividerItemDecoration draws the theme's list divider between items and
    /// reserves its size. SetOrientation also accepts any value here, where the real one throws for
    /// anything but Horizontal or Vertical.
    /// </summary>
    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0, Vertical = 1, VERTICAL_LIST = 1;
        public DividerItemDecoration(Context context, int orientation) { Orientation = orientation; }
        public int Orientation { get; set; }
        public void SetOrientation(int orientation) => Orientation = orientation;
    }
}
