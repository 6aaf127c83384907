// Stand-in for Android.Views.ViewGroup and its layout params: a view with children, a simple layout pass and touch routing.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();
        View touchTarget;
        bool disallowIntercept;

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => children.Count;
        public bool ChildrenDrawingOrderEnabled { get; set; }
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        protected virtual int GetChildDrawingOrder(int childCount, int i) => i;

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params;
            child.Parent = this;
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Attached(true);
            RequestLayout();
        }
        public virtual void RemoveView(View view) { int i = children.IndexOf(view); if (i >= 0) RemoveViewAt(i); }
        public virtual void RemoveViewAt(int index)
        {
            var child = children[index];
            children.RemoveAt(index);
            child.Parent = null;
            if (touchTarget == child) touchTarget = null;
            child.Attached(false);
            RequestLayout();
        }
        public virtual void RemoveAllViews() { while (children.Count > 0) RemoveViewAt(children.Count - 1); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        internal override View FindViewTraversal(int id)
        {
            if (id == Id) return this;
            foreach (var c in children.ToArray())
            {
                var v = c.FindViewTraversal(id);
                if (v != null) return v;
            }
            return null;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b) => Standin.Layouts.LayoutChildren(this, r - l, b - t);

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            this.disallowIntercept = disallowIntercept;
            Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            var action = e.ActionMasked;
            if (action == MotionEventActions.Down) { touchTarget = null; disallowIntercept = false; }
            bool intercepted = !disallowIntercept && (touchTarget != null || action == MotionEventActions.Down) && OnInterceptTouchEvent(e);
            if (intercepted && touchTarget != null)
            {
                var cancel = MotionEvent.Obtain(e);
                cancel.Action = MotionEventActions.Cancel;
                Forward(touchTarget, cancel);
                touchTarget = null;
                return true;
            }
            if (!intercepted && action == MotionEventActions.Down)
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    var c = children[i];
                    float x = e.GetX() + ScrollX - c.GetX(), y = e.GetY() + ScrollY - c.GetY();
                    if (c.Visibility != ViewStates.Visible || x < 0 || y < 0 || x >= c.Width || y >= c.Height) continue;
                    if (Forward(c, e)) { touchTarget = c; return true; }
                }
            else if (!intercepted && touchTarget != null)
            {
                bool r = Forward(touchTarget, e);
                if (action == MotionEventActions.Up || action == MotionEventActions.Cancel) touchTarget = null;
                return r;
            }
            if (touchTarget != null) return false;
            return base.DispatchTouchEvent(e);
        }

        bool Forward(View child, MotionEvent e)
        {
            var copy = MotionEvent.Obtain(e);
            copy.OffsetLocation(ScrollX - child.GetX(), ScrollY - child.GetY());
            return child.DispatchTouchEvent(copy);
        }

        internal IReadOnlyList<View> Children => children;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                Width = Standin.Attrs.GetSize(c, attrs, "layout_width", WrapContent);
                Height = Standin.Attrs.GetSize(c, attrs, "layout_height", WrapContent);
            }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m) SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
            }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                int all = Standin.Attrs.GetSize(c, attrs, "layout_margin", 0);
                SetMargins(Standin.Attrs.GetSize(c, attrs, "layout_marginLeft", Standin.Attrs.GetSize(c, attrs, "layout_marginStart", all)),
                    Standin.Attrs.GetSize(c, attrs, "layout_marginTop", all),
                    Standin.Attrs.GetSize(c, attrs, "layout_marginRight", Standin.Attrs.GetSize(c, attrs, "layout_marginEnd", all)),
                    Standin.Attrs.GetSize(c, attrs, "layout_marginBottom", all));
            }
            protected MarginLayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }
}
