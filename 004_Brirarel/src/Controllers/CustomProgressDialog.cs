/*
 * A ProgressDialog whose title and message are set once from the constructor's arguments.
 */
using Android.App;
using Android.Content;

namespace Brirarel.Controllers
{
    public class CustomProgressDialog : ProgressDialog
    {
        public CustomProgressDialog(Context context, string title, string message) : base(context)
        {
            SetTitle(title);
            SetMessage(message);
        }
    }
}
