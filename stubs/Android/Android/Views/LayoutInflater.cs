// Stand-in for Android.Views.LayoutInflater: builds a view tree from the app's layout XML (see Standin.Inflater).
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        protected LayoutInflater(Context context) { Context = context; }
        protected LayoutInflater(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; private set; }

        /// <summary>
        /// Each call makes a new inflater, where Android returns the context's shared one.
        /// </summary>
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) =>
            Standin.Inflater.Inflate(Context, Standin.ResourceTable.GetXmlPath(resource), root, attachToRoot);
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
        /// <summary>
        /// The cause is dropped here; Android keeps it as the exception's cause.
        /// </summary>
        public InflateException(string message, Exception cause) : base(message) { }
    }
}
