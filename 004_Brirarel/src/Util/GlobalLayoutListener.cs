/*
 * Adapts a C# action to Android's global layout callback, running it each time the view tree's
 * layout pass completes.
 */
using System;
using Android.Runtime;
using Android.Views;

namespace Brirarel.Util
{
    internal class GlobalLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private readonly Action _onGlobalLayout;

        public GlobalLayoutListener(Action onGlobalLayout)
        {
            _onGlobalLayout = onGlobalLayout;
        }

        public void OnGlobalLayout()
        {
            _onGlobalLayout();
        }
    }
}
