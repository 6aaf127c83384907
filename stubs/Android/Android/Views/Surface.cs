// Stand-in for Android.Views.Surface/SurfaceView/ISurfaceHolder: the surface exists while the view is attached;
// nothing is drawn (decoders get the Surface object only).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class Surface : Java.Lang.Object
    {
        internal Surface() { }
        protected Surface(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool IsValid { get; internal set; } = true;
        public void Release() => IsValid = false;

        /// <summary>Stand-in: the size of the frames a decoder rendered here and their count (for the screen dump).</summary>
        internal int FrameWidth, FrameHeight;
        internal long FramesRendered;
    }

    public interface ISurfaceHolder : IJavaObject
    {
        Surface Surface { get; }
        bool IsCreating { get; }
        void AddCallback(ISurfaceHolderCallback callback);
        void RemoveCallback(ISurfaceHolderCallback callback);
        void SetFixedSize(int width, int height);
    }

    public interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public class SurfaceView : View
    {
        readonly HolderImpl holder;

        public SurfaceView(Context context) : base(context) { holder = new HolderImpl(); }
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { holder = new HolderImpl(); }
        public SurfaceView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { holder = new HolderImpl(); }
        protected SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { holder = new HolderImpl(); }

        public ISurfaceHolder Holder => holder;

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            holder.Create(Width, Height);
        }

        protected override void OnDetachedFromWindow()
        {
            holder.Destroy();
            base.OnDetachedFromWindow();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // The format is passed as the enum's default value, not the surface's real pixel
            // format as in Android.
            if (holder.Surface != null) foreach (var c in holder.Callbacks) c.SurfaceChanged(holder, default, w, h);
        }

        sealed class HolderImpl : Java.Lang.Object, ISurfaceHolder
        {
            internal readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();
            public Surface Surface { get; private set; }
            public bool IsCreating { get; private set; }
            public void AddCallback(ISurfaceHolderCallback callback) => Callbacks.Add(callback);
            public void RemoveCallback(ISurfaceHolderCallback callback) => Callbacks.Remove(callback);
            /// <summary>
            /// Ignored here; Android resizes the surface buffer and reports the new size through
            /// SurfaceChanged.
            /// </summary>
            public void SetFixedSize(int width, int height) { }

            internal void Create(int w, int h)
            {
                if (Surface != null) return;
                Surface = new Surface();
                IsCreating = true;
                foreach (var c in Callbacks.ToArray()) c.SurfaceCreated(this);
                foreach (var c in Callbacks.ToArray()) c.SurfaceChanged(this, default, w, h);
                IsCreating = false;
            }

            internal void Destroy()
            {
                if (Surface == null) return;
                foreach (var c in Callbacks.ToArray()) c.SurfaceDestroyed(this);
                Surface.Release();
                Surface = null;
            }
        }
    }
}
