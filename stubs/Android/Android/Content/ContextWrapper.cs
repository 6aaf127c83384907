// Stand-in for Android.Content.ContextWrapper: a Context that may wrap another one (activities, services, the app).
using System;

namespace Android.Content
{
    public class ContextWrapper : Context
    {
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        protected ContextWrapper() { }
        protected ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context BaseContext { get; private set; }
    }
}
