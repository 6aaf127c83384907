/*
 * Builds short toasts from a custom layout holding the given text. The image overload builds the
 * text toast first and then sets the image on the same view.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Brirarel.Util.UIHelpers
{
    public static class ToastFactory
    {
        public static Toast CreateToast(Context context, string text)
        {
            var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // Inflated with no parent, because the Toast itself becomes the view's holder.
            var layout = layoutInflater.Inflate(Resource.Layout.Toast, null);

            var textView = layout.FindViewById<TextView>(Resource.Id.textView);
            textView.Text = text;

            return new Toast(context)
            {
                Duration = ToastLength.Short,
                View = layout
            };
        }

        public static Toast CreateToast(Context context, string text, int imageId)
        {
            var toast = CreateToast(context, text);
            var image = toast.View.FindViewById<ImageView>(Resource.Id.imageView);
            image.SetImageResource(imageId);
            return toast;
        }
    }
}
