// Stand-in for Android.Views.InputMethods.InputMethodManager: the soft keyboard is only a flag here.
using System;

namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }
        public bool IsActive { get; private set; }
    }
}
