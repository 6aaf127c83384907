/*
 * Binds the shared scrolling frames receiver to Android Bitmap images. It passes the logger, image
 * loader and view to the base class and gives it a concurrent table of int-keyed download tasks.
 */
using System.Collections.Concurrent;
using Core.Helpers.Logger;
using Core.Helpers.ScrollableMultipicture;
using Xamarin.Android.Net;
using Android.Graphics;

namespace Brirarel.Models
{
    public class AndroidScrollingStateFramesReceiver : ScrollingStateFramesReceiver<Bitmap>
    {
        public AndroidScrollingStateFramesReceiver(ILogger logger, IImageLoader<Bitmap> imageLoader, IScrollableMultipictureView<Bitmap> multipictureView)
            : base(logger, imageLoader, multipictureView)
        {
            FramesDownloadTasks = new ConcurrentDictionary<int, System.Threading.Tasks.Task>();
        }
    }
}
