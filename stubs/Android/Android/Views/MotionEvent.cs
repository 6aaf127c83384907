// Stand-in for Android.Views.MotionEvent: a touch event with one or more pointers, made by the host's drivers.
using System;
using System.Linq;

namespace Android.Views
{
    [Flags]
    public enum MotionEventActions
    {
        Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, HoverMove = 7,
        Pointer1Down = 5, Pointer2Down = 261, Pointer3Down = 517, Pointer1Up = 6, Pointer2Up = 262, Pointer3Up = 518,
        Mask = 255, PointerIndexMask = 65280, PointerIndexShift = 8
    }

    public enum MetaKeyStates { None = 0 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        float[] xs, ys;
        int[] ids;
        float offsetX, offsetY;

        MotionEvent() { }

        /// <summary>
        /// The meta state is ignored and not stored, unlike Android, which keeps it on the event.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) =>
            Obtain(downTime, eventTime, action, new[] { x }, new[] { y });
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            Obtain(downTime, eventTime, action, new[] { x }, new[] { y });
        public static MotionEvent Obtain(MotionEvent other) => new MotionEvent
        {
            DownTime = other.DownTime, EventTime = other.EventTime, Action = other.Action, xs = (float[])other.xs.Clone(),
            ys = (float[])other.ys.Clone(), ids = other.ids, offsetX = other.offsetX, offsetY = other.offsetY
        };

        /// <summary>Stand-in helper for the host: an event with several pointers (ids 0..n-1) at view coordinates.</summary>
        internal static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float[] x, float[] y) => new MotionEvent
        {
            DownTime = downTime, EventTime = eventTime, Action = action, xs = x, ys = y, ids = Enumerable.Range(0, x.Length).ToArray()
        };

        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public MotionEventActions Action { get; set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public int PointerCount => xs.Length;
        public float GetX() => GetX(0);
        public float GetY() => GetY(0);
        public float GetX(int pointerIndex) => xs[pointerIndex];
        public float GetY(int pointerIndex) => ys[pointerIndex];
        /// <summary>
        /// Raw values undo OffsetLocation shifts and give the first pointer's position as the event
        /// was made; Android reports screen coordinates.
        /// </summary>
        public float RawX => xs[0] - offsetX;
        public float RawY => ys[0] - offsetY;
        public float X => GetX();
        public float Y => GetY();

        public void OffsetLocation(float deltaX, float deltaY)
        {
            for (int i = 0; i < xs.Length; i++) { xs[i] += deltaX; ys[i] += deltaY; }
            offsetX += deltaX; offsetY += deltaY;
        }

        /// <summary>
        /// Does nothing here; Android returns the event to a pool, and it must not be used after
        /// that.
        /// </summary>
        public void Recycle() { }
    }
}
