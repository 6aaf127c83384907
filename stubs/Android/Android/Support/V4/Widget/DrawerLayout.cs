// Stand-in for Android.Support.V4.Widget: DrawerLayout (drawers open/closed by gravity, events raised) and
// ViewDragHelper (captures the child under a finger and moves it through the callback's clamps; settles in one step).
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DrawerLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Color ScrimColor { get; private set; }
        /// <summary>
        /// The color is only stored: nothing here draws a scrim over the content, as the support
        /// library does while a drawer is open.
        /// </summary>
        public void SetScrimColor(Color color) => ScrimColor = color;

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        /// <summary>
        /// Sides are matched by gravity bits alone here, without the layout-direction resolution
        /// the support library applies to start and end gravity.
        /// </summary>
        Android.Views.View Drawer(int gravity)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var g = (int)((GetChildAt(i).LayoutParameters as LayoutParams)?.Gravity ?? 0);
                if (g == 0) continue;
                bool left = (g & 8388611) == 8388611 || (g & 3) == 3, want = gravity == 8388611 || gravity == 3;
                if (left == want) return GetChildAt(i);
            }
            return null;
        }

        public bool IsDrawerOpen(int drawerGravity) => Drawer(drawerGravity) is Android.Views.View d && ((LayoutParams)d.LayoutParameters).Open;
        public bool IsDrawerOpen(Android.Views.View drawer) => (drawer.LayoutParameters as LayoutParams)?.Open == true;
        /// <summary>
        /// If no drawer matches the gravity, nothing happens here, while the support library throws
        /// IllegalArgumentException.
        /// </summary>
        public void OpenDrawer(int gravity) { if (Drawer(gravity) is Android.Views.View d) OpenDrawer(d); }
        public void CloseDrawer(int gravity) { if (Drawer(gravity) is Android.Views.View d) CloseDrawer(d); }

        /// <summary>
        /// Opening only sets the flag and requests a layout. There is no slide animation and no
        /// listener is told, while the support library animates the drawer and calls
        /// onDrawerOpened; CloseDrawer is the same for closing.
        /// </summary>
        public void OpenDrawer(Android.Views.View drawer)
        {
            var lp = (LayoutParams)drawer.LayoutParameters;
            if (lp.Open) return;
            lp.Open = true;
            RequestLayout();
        }

        public void CloseDrawer(Android.Views.View drawer)
        {
            var lp = (LayoutParams)drawer.LayoutParameters;
            if (!lp.Open) return;
            lp.Open = false;
            RequestLayout();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                if (!(c.LayoutParameters is LayoutParams lp) || lp.Gravity == 0) continue;
                bool left = ((int)lp.Gravity & 3) == 3;
                int w = c.Width, x = lp.Open ? (left ? 0 : r - l - w) : (left ? -w : r - l);
                c.Layout(x, c.Top, x + w, c.Bottom);
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { Gravity = Standin.Attrs.GetGravity(attrs, "layout_gravity", GravityFlags.NoGravity); }
            public GravityFlags Gravity { get; set; }
            internal bool Open;
        }
    }

    public class ViewDragHelper : Java.Lang.Object
    {
        public const int StateIdle = 0, StateDragging = 1, StateSettling = 2;
        readonly ViewGroup parent;
        readonly Callback callback;
        float lastX, lastY, downX, downY;
        int targetLeft, targetTop, pointerId;
        long lastTime;
        float vx, vy;

        ViewDragHelper(ViewGroup parent, Callback callback) { this.parent = parent; this.callback = callback; }

        public static ViewDragHelper Create(ViewGroup forParent, Callback cb) => new ViewDragHelper(forParent, cb);
        /// <summary>
        /// sensitivity is ignored here, while the support library divides its touch slop by it, so
        /// larger values start drags sooner.
        /// </summary>
        public static ViewDragHelper Create(ViewGroup forParent, float sensitivity, Callback cb) => new ViewDragHelper(forParent, cb);

        public Android.Views.View CapturedView { get; private set; }
        public int ViewDragState { get; private set; }
        public int TouchSlop => 24;

        void SetState(int state)
        {
            if (ViewDragState == state) return;
            ViewDragState = state;
            callback.OnViewDragStateChanged(state);
            if (state == StateIdle) CapturedView = null;
        }

        public Android.Views.View FindTopChildUnder(int x, int y)
        {
            for (int i = parent.ChildCount - 1; i >= 0; i--)
            {
                var c = parent.GetChildAt(parent is ViewGroup ? i : i);
                if (x >= c.Left && x < c.Right && y >= c.Top && y < c.Bottom) return c;
            }
            return null;
        }

        public void CaptureChildView(Android.Views.View childView, int activePointerId)
        {
            CapturedView = childView;
            pointerId = activePointerId;
            callback.OnViewCaptured(childView, activePointerId);
            SetState(StateDragging);
        }

        public void ProcessTouchEvent(MotionEvent ev)
        {
            float x = ev.GetX(), y = ev.GetY();
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    downX = lastX = x; downY = lastY = y; lastTime = ev.EventTime; vx = vy = 0;
                    var child = FindTopChildUnder((int)x, (int)y);
                    if (child != null && ViewDragState != StateDragging && callback.TryCaptureView(child, 0)) CaptureChildView(child, 0);
                    break;
                case MotionEventActions.Move:
                    // A move captures the child under the down point at once here, without the
                    // touch-slop and drag-range checks the support library makes first.
                    if (ViewDragState != StateDragging)
                    {
                        var under = FindTopChildUnder((int)downX, (int)downY);
                        if (under == null || !callback.TryCaptureView(under, 0)) break;
                        CaptureChildView(under, 0);
                    }
                    int dx = (int)(x - lastX), dy = (int)(y - lastY);
                    float dt = Math.Max(1, ev.EventTime - lastTime) / 1000f;
                    vx = (x - lastX) / dt; vy = (y - lastY) / dt;
                    MoveTo(callback.ClampViewPositionHorizontal(CapturedView, CapturedView.Left + dx, dx), callback.ClampViewPositionVertical(CapturedView, CapturedView.Top + dy, dy));
                    lastX = x; lastY = y; lastTime = ev.EventTime;
                    break;
                case MotionEventActions.Up:
                    if (ViewDragState == StateDragging) Release(vx, vy);
                    break;
                case MotionEventActions.Cancel:
                    if (ViewDragState == StateDragging) Release(0, 0);
                    break;
            }
        }

        void MoveTo(int left, int top)
        {
            var v = CapturedView;
            int dx = left - v.Left, dy = top - v.Top;
            if (dx != 0) v.OffsetLeftAndRight(dx);
            if (dy != 0) v.OffsetTopAndBottom(dy);
            if (dx != 0 || dy != 0) callback.OnViewPositionChanged(v, left, top, dx, dy);
        }

        void Release(float xvel, float yvel)
        {
            callback.OnViewReleased(CapturedView, xvel, yvel);
            if (ViewDragState == StateDragging) SetState(StateIdle);
        }

        public bool SettleCapturedViewAt(int finalLeft, int finalTop)
        {
            if (CapturedView == null) return false;
            targetLeft = finalLeft; targetTop = finalTop;
            if (CapturedView.Left == finalLeft && CapturedView.Top == finalTop) { SetState(StateIdle); return false; }
            SetState(StateSettling);
            return true;
        }

        /// <summary>
        /// The view is placed at its target in one step and false is returned, while the support
        /// library moves it frame by frame and returns true until settling ends.
        /// </summary>
        public bool ContinueSettling(bool deferCallbacks)
        {
            if (ViewDragState != StateSettling || CapturedView == null) return false;
            MoveTo(targetLeft, targetTop);
            SetState(StateIdle);
            return false;
        }

        public void Cancel() { if (ViewDragState == StateDragging) SetState(StateIdle); }
        public void Abort() { if (ViewDragState == StateSettling && CapturedView != null) MoveTo(targetLeft, targetTop); SetState(StateIdle); }

        public abstract class Callback : Java.Lang.Object
        {
            protected Callback() { }
            protected Callback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public abstract bool TryCaptureView(Android.Views.View child, int pointerId);
            public virtual void OnViewDragStateChanged(int state) { }
            public virtual void OnViewPositionChanged(Android.Views.View changedView, int left, int top, int dx, int dy) { }
            public virtual void OnViewCaptured(Android.Views.View capturedChild, int activePointerId) { }
            public virtual void OnViewReleased(Android.Views.View releasedChild, float xvel, float yvel) { }
            public virtual int GetViewHorizontalDragRange(Android.Views.View child) => 0;
            public virtual int GetViewVerticalDragRange(Android.Views.View child) => 0;
            public virtual int ClampViewPositionHorizontal(Android.Views.View child, int left, int dx) => 0;
            public virtual int ClampViewPositionVertical(Android.Views.View child, int top, int dy) => 0;
        }
    }
}
