// Stand-in for Android.Views.Animations: an animation runs its ApplyTransformation in frames on the UI queue
// (about every 16 ms of its duration, ending at 1.0).
using System;
using Android.Runtime;

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object
    {
        long start;
        bool running;

        protected Animation() { }
        protected Animation(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool HasEnded { get; private set; }

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }
        public virtual bool WillChangeBounds() => true;
        public void Cancel() { Standin.Looper.RemoveAll(this); running = false; HasEnded = true; }

        internal void Run(View view)
        {
            Standin.Looper.RemoveAll(this);
            running = true; HasEnded = false;
            start = Standin.Looper.Now + StartOffset;
            Standin.Looper.Post(Frame, StartOffset, this);
        }

        void Frame()
        {
            if (!running) return;
            // Elapsed time goes in with no interpolator, so progress is linear; Android first
            // passes it through the animation's interpolator.
            float t = Duration <= 0 ? 1f : Math.Min(1f, (Standin.Looper.Now - start) / (float)Duration);
            ApplyTransformation(t, new Transformation());
            if (t < 1f) { Standin.Looper.Post(Frame, 16, this); return; }
            running = false; HasEnded = true;
        }
    }

    public class Transformation : Java.Lang.Object
    {
        public float Alpha { get; set; } = 1f;
        public void Clear() => Alpha = 1f;
    }
}
