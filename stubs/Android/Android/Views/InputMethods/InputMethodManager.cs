// Stand-in for Android.Views.InputMethods.InputMethodManager: the soft keyboard is only a flag here.
using System;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }
        public bool IsActive { get; private set; }
        public bool ShowSoftInput(View view, ShowFlags flags) { IsActive = true; return true; }
    }
}
