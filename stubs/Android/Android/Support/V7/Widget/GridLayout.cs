// Stand-in for Android.Support.V7.Widget.GridLayout (the v7 grid layout library): children in rows of ColumnCount,
// each at the size its layout params give; when children carry weights, the grid is split into RowCount x ColumnCount
// equal cells and each child is placed, in order, on the first free cells its row/column span fits.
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

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (LayoutWeighted(r - l, b - t)) return;
            int columns = ColumnCount > 0 ? ColumnCount : Math.Max(1, ChildCount);
            int x = PaddingLeft, y = PaddingTop, rowHeight = 0, col = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                if (c.Visibility == ViewStates.Gone) continue;
                var lp = c.LayoutParameters as MarginLayoutParams;
                // Layout param sizes are used as they stand, so wrap_content and match_parent
                // children get zero width or height here. The real GridLayout measures a
                // wrap_content child and sizes it to its content.
                int cw = Math.Max(0, c.LayoutParameters?.Width ?? 0), ch = Math.Max(0, c.LayoutParameters?.Height ?? 0);
                int cx = x + (lp?.LeftMargin ?? 0), cy = y + (lp?.TopMargin ?? 0);
                c.Measure(MeasureSpec.MakeMeasureSpec(cw, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(ch, MeasureSpecMode.Exactly));
                c.Layout(cx, cy, cx + cw, cy + ch);
                x += cw + (lp?.LeftMargin ?? 0) + (lp?.RightMargin ?? 0);
                rowHeight = Math.Max(rowHeight, ch + (lp?.TopMargin ?? 0) + (lp?.BottomMargin ?? 0));
                if (++col == columns) { col = 0; x = PaddingLeft; y += rowHeight; rowHeight = 0; }
            }
        }

        bool LayoutWeighted(int width, int height)
        {
            int columns = Math.Max(1, ColumnCount), rows = Math.Max(1, RowCount);
            bool weighted = false;
            for (int i = 0; i < ChildCount; i++) weighted |= GetChildAt(i).LayoutParameters is LayoutParams p && (p.RowWeight > 0 || p.ColumnWeight > 0);
            if (!weighted || ColumnCount <= 0 || RowCount <= 0) return false;
            // Each row and column gets an equal share, whatever the weight values, and children
            // take cells in order with layout_row and layout_column ignored. The real GridLayout
            // spreads spare space in proportion to the weights and honors explicit cell indices.
            float cw = (float)(width - PaddingLeft - PaddingRight) / columns, ch = (float)(height - PaddingTop - PaddingBottom) / rows;
            var used = new bool[rows, columns];
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                if (c.Visibility == ViewStates.Gone) continue;
                var lp = c.LayoutParameters as LayoutParams;
                int rs = Math.Max(1, lp?.RowSpan ?? 1), cs = Math.Max(1, lp?.ColumnSpan ?? 1), row = -1, col = -1;
                for (int s = 0; s < rows * columns && row < 0; s++)
                {
                    int sr = s / columns, sc = s % columns;
                    bool fits = sr + rs <= rows && sc + cs <= columns;
                    for (int a = sr; fits && a < sr + rs; a++) for (int z = sc; fits && z < sc + cs; z++) fits = !used[a, z];
                    if (fits) { row = sr; col = sc; }
                }
                if (row < 0) { c.Layout(0, 0, 0, 0); continue; }
                for (int a = row; a < row + rs; a++) for (int z = col; z < col + cs; z++) used[a, z] = true;
                int x = PaddingLeft + (int)(col * cw) + (lp?.LeftMargin ?? 0), y = PaddingTop + (int)(row * ch) + (lp?.TopMargin ?? 0);
                int w = Math.Max(0, (int)((col + cs) * cw) - (int)(col * cw) - (lp?.LeftMargin ?? 0) - (lp?.RightMargin ?? 0));
                int h = Math.Max(0, (int)((row + rs) * ch) - (int)(row * ch) - (lp?.TopMargin ?? 0) - (lp?.BottomMargin ?? 0));
                c.Measure(MeasureSpec.MakeMeasureSpec(w, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(h, MeasureSpecMode.Exactly));
                c.Layout(x, y, x + w, y + h);
            }
            return true;
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                RowSpan = Standin.Attrs.GetInt(attrs, "layout_rowSpan", 1);
                ColumnSpan = Standin.Attrs.GetInt(attrs, "layout_columnSpan", 1);
                RowWeight = Standin.Attrs.GetFloat(attrs, "layout_rowWeight", 0);
                ColumnWeight = Standin.Attrs.GetFloat(attrs, "layout_columnWeight", 0);
            }
            internal int RowSpan, ColumnSpan;
            internal float RowWeight, ColumnWeight;
        }
    }
}
