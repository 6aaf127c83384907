// Stand-in for Android.Graphics.Bitmap, Bitmap.Config/CompressFormat and BitmapFactory: pixels in a SkiaSharp SKBitmap.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap native) { Native = native; }

        /// <summary>The pixels (stand-in: SkiaSharp's bitmap).</summary>
        internal SKBitmap Native { get; private set; }

        /// <summary>
        /// Once recycled, this stub reports 0 for width and height, while Android keeps reporting
        /// the bitmap's size after Recycle.
        /// </summary>
        public int Width => Native?.Width ?? 0;
        public int Height => Native?.Height ?? 0;
        public bool IsRecycled => Native == null;

        public void Recycle()
        {
            Native?.Dispose();
            Native = null;
        }

        /// <summary>
        /// The config argument is ignored: every bitmap here is RGBA 8888 premultiplied, where
        /// Android honours the requested config.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));
            bitmap.Erase(SKColors.Transparent);
            return new Bitmap(bitmap);
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
                throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width() and y + height must be <= bitmap.height()");
            var subset = new SKBitmap();
            if (!source.Native.ExtractSubset(subset, SKRectI.Create(x, y, width, height))) throw new Java.Lang.IllegalArgumentException();
            // This always returns a new copy, while Android may return the source bitmap itself
            // when the rectangle covers all of it.
            return new Bitmap(subset.Copy());
        }

        /// <summary>
        /// Quality is not checked here, while Android throws IllegalArgumentException for a quality
        /// outside 0 to 100.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Native))
            using (var data = image.Encode(format.Format, quality))
            {
                if (data == null) return false;
                data.SaveTo(stream);
                return true;
            }
        }

        public sealed class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config();
            Config() { }
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png);
            internal readonly SKEncodedImageFormat Format;
            CompressFormat(SKEncodedImageFormat format) { Format = format; }
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using (var sk = SKData.CreateCopy(new ReadOnlySpan<byte>(data, offset, length)))
                return Decode(sk, opts);
        }

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            var path = Standin.ResourceTable.GetXmlPath(id);
            if (path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)) return null;
            using (var sk = SKData.Create(path))
                return Decode(sk, null);
        }

        static Bitmap Decode(SKData data, Options opts)
        {
            using (var codec = SKCodec.Create(data))
            {
                if (codec == null) return null;
                if (opts != null)
                {
                    opts.OutWidth = codec.Info.Width;
                    opts.OutHeight = codec.Info.Height;
                    if (opts.InJustDecodeBounds) return null;
                }
                var bitmap = SKBitmap.Decode(codec);
                if (bitmap == null) return null;
                int sample = 1;
                while (opts != null && sample * 2 <= opts.InSampleSize) sample *= 2;
                if (sample > 1)
                {
                    var scaled = bitmap.Resize(new SKImageInfo(Math.Max(1, bitmap.Width / sample), Math.Max(1, bitmap.Height / sample)), SKSamplingOptions.Default);
                    bitmap.Dispose();
                    bitmap = scaled;
                    opts.OutWidth = bitmap.Width;
                    opts.OutHeight = bitmap.Height;
                }
                return new Bitmap(bitmap);
            }
        }

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutHeight { get; set; }
            public int OutWidth { get; set; }
        }
    }
}
