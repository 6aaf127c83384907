// Stand-in for Android.Widget's layouts (FrameLayout, LinearLayout, RelativeLayout, GridLayout, ScrollView,
// HorizontalScrollView) with their layout params; positions come from the stand-in's simple layout pass.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Layout params here hold orientation, weights, gravity and relative rules. Of these layouts,
    /// RelativeLayout places children itself, moving each after the base layout pass by the rules
    /// it honors. HorizontalScrollView scrolls by touch within its first child's width.
    /// </summary>
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7,
        AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12,
        CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, StartOf = 16, EndOf = 17, AlignStart = 18,
        AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(-1, -1);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { Gravity = Standin.Attrs.GetGravity(attrs, "layout_gravity", GravityFlags.NoGravity); }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public GravityFlags Gravity { get; set; } = GravityFlags.NoGravity;
        }
    }

    /// <summary>
    /// Adds nothing to FrameLayout here, so it neither scrolls nor handles touches, unlike
    /// Android's ScrollView.
    /// </summary>
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void ScrollTo(int x, int y)
        {
            int max = Math.Max(0, (GetChildAt(0)?.Width ?? 0) - (Width - PaddingLeft - PaddingRight));
            base.ScrollTo(Math.Max(0, Math.Min(max, x)), y);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.ActionMasked == MotionEventActions.Down) lastX = e.GetX();
            else if (e.ActionMasked == MotionEventActions.Move) { ScrollTo(ScrollX + (int)(lastX - e.GetX()), 0); lastX = e.GetX(); }
            return true;
        }
        float lastX;

        /// <summary>A finger moved sideways past the touch slop scrolls this view instead of the child it went down on.</summary>
        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            if (e.ActionMasked == MotionEventActions.Down) lastX = e.GetX();
            // The 16-pixel threshold is fixed here; Android takes the touch slop for the device
            // from ViewConfiguration.
            return e.ActionMasked == MotionEventActions.Move && Math.Abs(e.GetX() - lastX) > 16;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Orientation = Standin.Attrs.GetEnum(attrs, "orientation", Orientation.Horizontal);
            WeightSum = Standin.Attrs.GetFloat(attrs, "weightSum", -1);
        }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }
        public float WeightSum { get; set; } = -1;
        public GravityFlags Gravity { get; set; }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() =>
            Orientation == Orientation.Horizontal ? new LayoutParams(-2, -2) : new LayoutParams(-1, -2);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                Weight = Standin.Attrs.GetFloat(attrs, "layout_weight", 0);
                Gravity = Standin.Attrs.GetGravity(attrs, "layout_gravity", GravityFlags.NoGravity);
            }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; } = GravityFlags.NoGravity;
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            int w = r - l, h = b - t;
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                if (!(c.LayoutParameters is LayoutParams lp) || c.Visibility == ViewStates.Gone) continue;
                int x = c.Left, y = c.Top, cw = c.Width, ch = c.Height;
                // Only Below, RightOf, AlignParentBottom, AlignParentRight or End and the center
                // rules move a child here. Android's RelativeLayout also honors LeftOf, Above, the
                // Align rules and AlignParentTop, Left and Start.
                if (lp.Rules.TryGetValue(LayoutRules.Below, out var below) && FindViewById(below) is View anchor)
                {
                    y = anchor.Bottom + ((anchor.LayoutParameters as MarginLayoutParams)?.BottomMargin ?? 0) + lp.TopMargin;
                    if (lp.Height == -1) ch = Math.Max(0, h - PaddingBottom - lp.BottomMargin - y);
                }
                if (lp.Rules.TryGetValue(LayoutRules.RightOf, out var rightOf) && FindViewById(rightOf) is View left)
                    x = left.Right + lp.LeftMargin;
                if (lp.Rules.ContainsKey(LayoutRules.AlignParentBottom)) y = h - PaddingBottom - lp.BottomMargin - ch;
                if (lp.Rules.ContainsKey(LayoutRules.AlignParentRight) || lp.Rules.ContainsKey(LayoutRules.AlignParentEnd)) x = w - PaddingRight - lp.RightMargin - cw;
                if (lp.Rules.ContainsKey(LayoutRules.CenterInParent) || lp.Rules.ContainsKey(LayoutRules.CenterHorizontal)) x = (w - cw) / 2;
                if (lp.Rules.ContainsKey(LayoutRules.CenterInParent) || lp.Rules.ContainsKey(LayoutRules.CenterVertical)) y = (h - ch) / 2;
                if (x != c.Left || y != c.Top || cw != c.Width || ch != c.Height) c.Layout(x, y, x + cw, y + ch);
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            internal readonly Dictionary<LayoutRules, int> Rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                foreach (LayoutRules rule in Enum.GetValues(typeof(LayoutRules)))
                {
                    var name = "layout_" + Standin.Attrs.RuleName(rule);
                    var v = Standin.Attrs.Raw(attrs, name);
                    if (v == null) continue;
                    if (v == "true") Rules[rule] = -1;
                    else if (v.StartsWith("@")) Rules[rule] = Standin.ResourceTable.GetId(v);
                }
            }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public void AddRule(LayoutRules verb) => Rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => Rules[verb] = subject;
        }
    }
}
