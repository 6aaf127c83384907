using Android.Graphics;
using Common.Util;
using Core.Helpers.Cache;
using Brirarel.Util;
using Size = Core.Helpers.Helpers.Size;

namespace Brirarel.Cache
{
    /// <summary>
    /// Keeps the encoded picture and decodes it on demand, sub-sampled to the cell size times the scale.
    /// </summary>
    public class BitmapImageWrapper : IImageWrapper<Bitmap>
    {
        private readonly Size _size;

        public BitmapImageWrapper(byte[] imageData, Size size)
        {
            ImageData = imageData;
            _size = size;
        }

        public byte[] ImageData { get; }

        public Bitmap GetImage(double scaleFactor = 1)
        {
            return BitmapHelper.DecodeBitmapFromArray(new ByteDataChunk(ImageData),
                (int)(_size.Width * scaleFactor), (int)(_size.Height * scaleFactor));
        }
    }
}
