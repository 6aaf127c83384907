// Stand-in for Android.App.ProgressDialog: an alert dialog with a message and an indeterminate progress bar.
using System;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace Android.App
{
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialog(Context context, int theme) : base(context, theme) { }
        protected ProgressDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool Indeterminate { get; set; } = true;
        public int Max { get; set; } = 100;

        public override void Show()
        {
            if (Alert.View == null) Alert.View = new ProgressBar(Context);
            base.Show();
        }

        public static ProgressDialog Show(Context context, string title, string message)
        {
            var d = new ProgressDialog(context);
            d.SetTitle(title);
            d.SetMessage(message);
            d.Show();
            return d;
        }
    }
}
