// Stand-in for Android.Views windows: Window (flags, soft input mode), IWindowManager and Display (the phone's
// fixed display metrics), ContextThemeWrapper (a context with a theme id).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128, Fullscreen = 1024, ForceNotFullscreen = 2048, LayoutNoLimits = 512, Secure = 8192,
        TranslucentStatus = 67108864, TranslucentNavigation = 134217728, DrawsSystemBarBackgrounds = -2147483648
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context) { Context = context; }
        protected Window(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; private set; }
        public WindowManagerFlags Flags { get; private set; }
        public View DecorView { get; internal set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public View FindViewById(int id) => DecorView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => DecorView?.FindViewById<T>(id);
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        internal Display(Context context) { this.context = context; }
        readonly Context context;
        DisplayMetrics Metrics => (context?.Resources ?? Android.Content.Res.Resources.System).DisplayMetrics;

        public int Width => Metrics.WidthPixels;
        public int Height => Metrics.HeightPixels;
        /// <summary>
        /// Rotation is inferred from the metrics' shape, unlike Android, which reports turns from
        /// the natural orientation; Rotation180 and Rotation270 never occur here.
        /// </summary>
        public SurfaceOrientation Rotation => Metrics.WidthPixels > Metrics.HeightPixels ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0;
        public void GetMetrics(DisplayMetrics outMetrics) => outMetrics.SetTo(Metrics);
    }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { ThemeResId = themeResId; }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ThemeResId { get; private set; }
    }
}
