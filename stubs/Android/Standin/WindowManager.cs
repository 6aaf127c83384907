// Stand-in support (not an Android type): the window manager an activity hands out; its display is the phone's.
using Android.Content;
using Android.Views;

namespace Standin
{
    public sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        readonly Context context;
        public WindowManager(Context context) { this.context = context; }
        public Display DefaultDisplay => new Display(context);
    }

    /// <summary>The lifecycle steps the activity stack and the fragment manager drive, in Android's order.</summary>
    public enum Lifecycle { Create, PostCreate, Start, Restore, Restart, Resume, Pause, Stop, Destroy }
}
