// Stand-in for Android.Support.V7.Widget.GridLayout (the v7 grid layout library): children in rows of ColumnCount,
// each at the size its layout params give.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context) { }
        public GridLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public GridLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public GridLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            ColumnCount = Standin.Attrs.GetInt(attrs, "columnCount", int.MinValue);
            RowCount = Standin.Attrs.GetInt(attrs, "rowCount", int.MinValue);
        }
        protected GridLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ColumnCount { get; set; } = int.MinValue;
        public int RowCount { get; set; } = int.MinValue;
        public int Orientation { get; set; }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int columns = ColumnCount > 0 ? ColumnCount : Math.Max(1, ChildCount);
            int x = PaddingLeft, y = PaddingTop, rowHeight = 0, col = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                if (c.Visibility == ViewStates.Gone) continue;
                var lp = c.LayoutParameters as MarginLayoutParams;
                int cw = Math.Max(0, c.LayoutParameters?.Width ?? 0), ch = Math.Max(0, c.LayoutParameters?.Height ?? 0);
                int cx = x + (lp?.LeftMargin ?? 0), cy = y + (lp?.TopMargin ?? 0);
                c.Measure(MeasureSpec.MakeMeasureSpec(cw, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(ch, MeasureSpecMode.Exactly));
                c.Layout(cx, cy, cx + cw, cy + ch);
                x += cw + (lp?.LeftMargin ?? 0) + (lp?.RightMargin ?? 0);
                rowHeight = Math.Max(rowHeight, ch + (lp?.TopMargin ?? 0) + (lp?.BottomMargin ?? 0));
                if (++col == columns) { col = 0; x = PaddingLeft; y += rowHeight; rowHeight = 0; }
            }
        }
    }
}
