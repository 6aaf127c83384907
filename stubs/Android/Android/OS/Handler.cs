// Stand-in for Android.OS.Handler: posts to the one UI queue, Standin.Looper.
using System;

namespace Android.OS
{
    public class Handler : Java.Lang.Object
    {
        public bool Post(Action action) => PostDelayed(action, 0);

        public bool PostDelayed(Action action, long delayMillis)
        {
            Standin.Looper.Post(action, delayMillis, this);
            return true;
        }

        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
            // A non-null token removes nothing here; Android removes the callbacks and messages
            // posted with that token.
            if (token == null) Standin.Looper.RemoveAll(this);
        }
    }
}

namespace Android.OS
{
    public sealed class Message : Java.Lang.Object
    {
    }
}
