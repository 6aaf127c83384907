// Stand-in for Android.App.Application: the app object the host makes first (through the JNI constructor, as Android
// does) and whose OnCreate it calls; Application.Context is the last one made.
using System;
using Android.Content;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        public Application() { Context = this; }
        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { Context = this; }

        public static Context Context { get; private set; }

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnTrimMemory(TrimMemory level) { }
    }
}
