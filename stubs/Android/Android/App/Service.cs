// Stand-in for Android.App.Service: a context without a screen; the host makes the app's services and calls them.
using System;
using Android.Content;

namespace Android.App
{
    public abstract class Service : ContextWrapper
    {
        protected Service() : base(Application.Context) { }
        protected Service(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
    }
}
