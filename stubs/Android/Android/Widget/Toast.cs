// Stand-in for Android.Widget.Toast: a shown toast is added to Standin.UiLog.Toasts for the host to print.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        public Toast(Context context) { Context = context; }
        protected Toast(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public ToastLength Duration { get; set; }
        public View View { get; set; }
        public string Text { get; private set; }
        public GravityFlags Gravity { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);
        public void SetText(string s) => Text = s;
        public virtual void Show() => Standin.UiLog.Add(Standin.UiLog.Toasts, Text ?? Standin.ViewDump.Texts(View));
        /// <summary>
        /// Does nothing in this stub, while Android hides the toast if it is showing; a logged
        /// toast stays logged.
        /// </summary>
        public virtual void Cancel() { }
    }
}
