// Stand-in support (not an Android type): a simple measure/layout pass so that views get sizes and positions
// (frame-like stacking; LinearLayout in a row or column); run on the top activity by the host's drivers.
using System;
using Android.Views;
using Android.Widget;

namespace Standin
{
    public static class Layouts
    {
        static bool pending;

        internal static void Request(View view)
        {
            if (pending || !Looper.IsUiThread) return;
            pending = true;
            Looper.Post(() => { pending = false; ActivityStack.LayoutTop(); }, 16);
        }

        internal static int Measure(View view, int spec, bool horizontal)
        {
            int size = View.MeasureSpec.GetSize(spec);
            var mode = View.MeasureSpec.GetMode(spec);
            if (spec == -1) return Math.Max(0, horizontal ? (view.Parent as View)?.Width ?? 0 : (view.Parent as View)?.Height ?? 0);
            if (spec == -2 || mode == MeasureSpecMode.Unspecified) return Natural(view, horizontal);
            return mode == MeasureSpecMode.AtMost ? Math.Min(size, Natural(view, horizontal)) : size;
        }

        static int Natural(View view, bool horizontal)
        {
            int min = horizontal ? view.MinimumWidth : view.MinimumHeight;
            if (view is ViewGroup g)
            {
                bool stack = g is LinearLayout ll && (ll.Orientation == Orientation.Horizontal) == horizontal;
                int total = 0;
                for (int i = 0; i < g.ChildCount; i++)
                {
                    var c = g.GetChildAt(i);
                    if (c.Visibility == ViewStates.Gone) continue;
                    int s = Child(c, horizontal, 0);
                    total = stack ? total + s : Math.Max(total, s);
                }
                return Math.Max(min, total + (horizontal ? view.PaddingLeft + view.PaddingRight : view.PaddingTop + view.PaddingBottom));
            }
            // Text size is guessed from the character count and the text size, not measured from
            // font metrics as Android does, e.g. 10 characters at 20 px give 110 px wide and 26 px
            // high.
            if (view is TextView t && !string.IsNullOrEmpty(t.Text))
                return Math.Max(min, horizontal ? (int)(t.Text.Length * t.TextSize * 0.55f) : (int)(t.TextSize * 1.3f));
            return Math.Max(min, 48);
        }

        static int Child(View c, bool horizontal, int available)
        {
            var lp = c.LayoutParameters;
            int v = lp == null ? -2 : horizontal ? lp.Width : lp.Height;
            return v >= 0 ? v : v == -1 && available > 0 ? available : Natural(c, horizontal);
        }

        internal static void LayoutChildren(ViewGroup g, int width, int height)
        {
            int innerW = Math.Max(0, width - g.PaddingLeft - g.PaddingRight), innerH = Math.Max(0, height - g.PaddingTop - g.PaddingBottom);
            var ll = g as LinearLayout;
            bool horizontal = ll != null && ll.Orientation == Orientation.Horizontal;
            int used = 0;
            float weights = 0;
            if (ll != null)
                for (int i = 0; i < g.ChildCount; i++)
                {
                    var c = g.GetChildAt(i);
                    if (c.Visibility == ViewStates.Gone) continue;
                    var lp = c.LayoutParameters as LinearLayout.LayoutParams;
                    if (lp != null && lp.Weight > 0) { weights += lp.Weight; continue; }
                    used += Child(c, horizontal, 0) + Margins(c, horizontal);
                }
            int pos = 0;
            for (int i = 0; i < g.ChildCount; i++)
            {
                var c = g.GetChildAt(i);
                if (c.Visibility == ViewStates.Gone) continue;
                var m = c.LayoutParameters as ViewGroup.MarginLayoutParams;
                int ml = m?.LeftMargin ?? 0, mt = m?.TopMargin ?? 0, mr = m?.RightMargin ?? 0, mb = m?.BottomMargin ?? 0;
                int w = Child(c, true, innerW - ml - mr), h = Child(c, false, innerH - mt - mb);
                int x = g.PaddingLeft + ml, y = g.PaddingTop + mt;
                if (ll != null)
                {
                    var lp = c.LayoutParameters as LinearLayout.LayoutParams;
                    int rest = Math.Max(0, (horizontal ? innerW : innerH) - used);
                    // A weighted child gets only its share of the space left by the unweighted
                    // ones, and its own declared size is dropped, e.g. 300 px left with weights 1
                    // and 2 gives 100 and 200. Android adds that share to a nonzero declared size.
                    if (lp != null && lp.Weight > 0 && weights > 0) { if (horizontal) w = (int)(rest * lp.Weight / weights); else h = (int)(rest * lp.Weight / weights); }
                    if (horizontal) { if (h == -1 || (lp?.Height ?? 0) == -1) h = innerH - mt - mb; x += pos; pos += w + ml + mr; }
                    else { if ((lp?.Width ?? 0) == -1) w = innerW - ml - mr; y += pos; pos += h + mt + mb; }
                }
                else
                {
                    // Any group passed here that is not a LinearLayout is laid out like a
                    // FrameLayout: children start at the top-left padding corner, and only
                    // FrameLayout gravity moves them, so other layouts' own placement rules are
                    // not applied.
                    var gravity = (c.LayoutParameters as FrameLayout.LayoutParams)?.Gravity ?? GravityFlags.NoGravity;
                    if ((gravity & GravityFlags.CenterHorizontal) == GravityFlags.CenterHorizontal && (gravity & GravityFlags.Fill) != GravityFlags.Fill) x = g.PaddingLeft + (innerW - w) / 2;
                    if ((gravity & GravityFlags.CenterVertical) == GravityFlags.CenterVertical && (gravity & GravityFlags.Fill) != GravityFlags.Fill) y = g.PaddingTop + (innerH - h) / 2;
                    if ((gravity & GravityFlags.Right) == GravityFlags.Right || (gravity & GravityFlags.End) == GravityFlags.End) x = width - g.PaddingRight - mr - w;
                    if ((gravity & GravityFlags.Bottom) == GravityFlags.Bottom) y = height - g.PaddingBottom - mb - h;
                }
                w = Math.Max(0, w); h = Math.Max(0, h);
                c.Measure(View.MeasureSpec.MakeMeasureSpec(w, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(h, MeasureSpecMode.Exactly));
                c.Layout(x, y, x + w, y + h);
            }
        }

        static int Margins(View c, bool horizontal) =>
            c.LayoutParameters is ViewGroup.MarginLayoutParams m ? (horizontal ? m.LeftMargin + m.RightMargin : m.TopMargin + m.BottomMargin) : 0;

        /// <summary>Lays out a whole tree in the given size and raises the global-layout listeners.</summary>
        public static void Run(View root, int width, int height)
        {
            root.Measure(View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
            root.Layout(0, 0, width, height);
            foreach (var v in ViewDump.Walk(root)) v.ObserverOrNull?.DispatchGlobalLayout();
        }
    }
}
