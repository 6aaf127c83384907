// Stand-in for Android.Views.GestureDetector and ScaleGestureDetector: small recognisers (down, tap, long press,
// scroll, fling; two-pointer scale) over the events the host feeds in. Long press fires from the UI queue.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public class GestureDetector : Java.Lang.Object
    {
        /// <summary>
        /// These are fixed pixel and millisecond thresholds here, while Android takes them from
        /// ViewConfiguration, scaled for the display.
        /// </summary>
        const int TouchSlop = 24, LongPressMs = 500, MinFlingVelocity = 150;
        readonly IOnGestureListener listener;
        MotionEvent down, last;
        bool scrolling, longPressed;
        readonly object longPressToken = new object();

        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }
        public GestureDetector(IOnGestureListener listener) : this(null, listener) { }
        protected GestureDetector(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool IsLongpressEnabled { get; set; } = true;

        public virtual bool OnTouchEvent(MotionEvent ev)
        {
            bool handled = false;
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    down = MotionEvent.Obtain(ev); last = down; scrolling = longPressed = false;
                    handled = listener.OnDown(ev);
                    Standin.Looper.RemoveAll(longPressToken);
                    if (IsLongpressEnabled)
                        Standin.Looper.Post(() => { if (!scrolling && down != null) { longPressed = true; listener.OnLongPress(down); } }, LongPressMs, longPressToken);
                    Standin.Looper.Post(() => { if (!scrolling && down != null) listener.OnShowPress(down); }, 100, longPressToken);
                    break;
                case MotionEventActions.Move:
                    if (down == null || longPressed) break;
                    float dx = last.GetX() - ev.GetX(), dy = last.GetY() - ev.GetY();
                    if (!scrolling && Math.Abs(ev.GetX() - down.GetX()) < TouchSlop && Math.Abs(ev.GetY() - down.GetY()) < TouchSlop) break;
                    if (!scrolling) Standin.Looper.RemoveAll(longPressToken);
                    scrolling = true;
                    handled = listener.OnScroll(down, ev, dx, dy);
                    last = MotionEvent.Obtain(ev);
                    break;
                case MotionEventActions.Up:
                    Standin.Looper.RemoveAll(longPressToken);
                    if (down == null) break;
                    if (longPressed) { }
                    else if (!scrolling) handled = listener.OnSingleTapUp(ev);
                    else
                    {
                        // Velocity uses only the last recorded event and the up event, unlike
                        // Android's VelocityTracker over recent moves; for example, 30 px in 100
                        // ms gives 300 px/s.
                        float dt = Math.Max(1, ev.EventTime - last.EventTime) / 1000f;
                        float vx = (ev.GetX() - last.GetX()) / dt, vy = (ev.GetY() - last.GetY()) / dt;
                        if (ev.EventTime - last.EventTime > 100) vx = vy = 0;
                        if (Math.Abs(vx) > MinFlingVelocity || Math.Abs(vy) > MinFlingVelocity) handled = listener.OnFling(down, ev, vx, vy);
                    }
                    down = null;
                    break;
                case MotionEventActions.Cancel:
                    Standin.Looper.RemoveAll(longPressToken);
                    down = null;
                    break;
            }
            return handled;
        }

        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public SimpleOnGestureListener() { }
            protected SimpleOnGestureListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
        }
    }

    public class ScaleGestureDetector : Java.Lang.Object
    {
        readonly IOnScaleGestureListener listener;
        float prevSpan, currSpan;

        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { this.listener = listener; }
        protected ScaleGestureDetector(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool IsInProgress { get; private set; }
        public float FocusX { get; private set; }
        public float FocusY { get; private set; }
        public float ScaleFactor => prevSpan > 0 ? currSpan / prevSpan : 1f;

        public virtual bool OnTouchEvent(MotionEvent ev)
        {
            var action = ev.ActionMasked;
            int count = ev.PointerCount;
            bool ending = action == MotionEventActions.Up || action == MotionEventActions.Cancel || (action == MotionEventActions.PointerUp && count <= 2);
            if (ending || count < 2)
            {
                if (IsInProgress) { listener.OnScaleEnd(this); IsInProgress = false; }
                return true;
            }
            float fx = 0, fy = 0;
            for (int i = 0; i < count; i++) { fx += ev.GetX(i); fy += ev.GetY(i); }
            FocusX = fx / count; FocusY = fy / count;
            float span = 0;
            for (int i = 0; i < count; i++) span += (float)Math.Sqrt(Math.Pow(ev.GetX(i) - FocusX, 2) + Math.Pow(ev.GetY(i) - FocusY, 2));
            span = span / count * 2;
            // Scaling begins as soon as two pointers are down, with none of the minimum span that
            // Android requires before it calls OnScaleBegin.
            if (!IsInProgress)
            {
                prevSpan = currSpan = span;
                IsInProgress = listener.OnScaleBegin(this);
                return true;
            }
            currSpan = span;
            if (action == MotionEventActions.Move && listener.OnScale(this)) prevSpan = currSpan;
            return true;
        }

        public interface IOnScaleGestureListener : IJavaObject
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public SimpleOnScaleGestureListener() { }
            protected SimpleOnScaleGestureListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual bool OnScale(ScaleGestureDetector detector) => false;
            public virtual bool OnScaleBegin(ScaleGestureDetector detector) => true;
            public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
        }
    }
}
