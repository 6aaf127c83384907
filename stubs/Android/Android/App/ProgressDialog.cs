// Stand-in for Android.App.ProgressDialog: an alert dialog with a message and an indeterminate progress bar.
using Android.Content;
using Android.Widget;

namespace Android.App
{
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public override void Show()
        {
            if (Alert.View == null) Alert.View = new ProgressBar(Context);
            base.Show();
        }
    }
}
