/*
 * Turns fetched bytes into a lazily decoded bitmap. The preparer first strips or passes the raw
 * bytes, and the result is wrapped in a BitmapImageWrapper with the configured cell size; no
 * decoding happens here.
 */
using Android.Graphics;
using Core.Helpers.Cache;
using Core.Helpers.ScrollableMultipicture;
using Size = Core.Helpers.Helpers.Size;

namespace Brirarel.Cache
{
    public class AndroidBitmapFactory : IImageFactory<Bitmap>
    {
        private readonly IImageDataPreparer _dataPreparer;
        private readonly Size _imageSize;

        public AndroidBitmapFactory(IImageDataPreparer dataPreparer, Size imageSize)
        {
            _dataPreparer = dataPreparer;
            _imageSize = imageSize;
        }

        public IImageWrapper<Bitmap> CreateImage(byte[] imageBytes)
        {
            var data = _dataPreparer.Prepare(imageBytes);
            // Null or empty prepared data gives null instead of a wrapper, so callers such as
            // IdlingStateFrameReceiver check for null before use.
            return data == null || data.Length == 0 ? null : new BitmapImageWrapper(data, _imageSize);
        }
    }
}
