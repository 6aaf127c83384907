// Stand-in for Android.Views.ViewTreeObserver: global-layout and scroll-changed listeners, raised by the stand-in's
// layout pass and by scrolling.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnGlobalLayoutListener> layoutListeners = new List<IOnGlobalLayoutListener>();
        readonly List<IOnScrollChangedListener> scrollListeners = new List<IOnScrollChangedListener>();

        internal ViewTreeObserver() { }

        public event EventHandler GlobalLayout;
        public event EventHandler ScrollChanged;

        /// <summary>
        /// This stub has no alive check, unlike Android, which throws IllegalStateException when
        /// the observer is no longer alive.
        /// </summary>
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => layoutListeners.Add(listener);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim) => layoutListeners.Remove(victim);
        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener victim) => layoutListeners.Remove(victim);
        public void AddOnScrollChangedListener(IOnScrollChangedListener listener) => scrollListeners.Add(listener);

        internal void DispatchGlobalLayout()
        {
            foreach (var l in layoutListeners.ToArray()) l.OnGlobalLayout();
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }

        internal void DispatchScrollChanged()
        {
            foreach (var l in scrollListeners.ToArray()) l.OnScrollChanged();
            ScrollChanged?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnGlobalLayoutListener : IJavaObject { void OnGlobalLayout(); }
        public interface IOnScrollChangedListener : IJavaObject { void OnScrollChanged(); }
    }
}
