/*
 * Decodes bitmaps from a slice of a byte buffer, scales bitmaps onto new ARGB_8888 canvases, and
 * recycles the bitmap shown by an ImageView. When positive target dimensions are given, decoding
 * runs in two passes: the first reads only the image bounds, and the second decodes with a sample
 * size derived from those bounds. One static Paint is reused for every scaling draw. Failures in
 * scaling and recycling are logged and swallowed rather than thrown.
 */
using System;
using Android.Graphics;
using Common.Util;
using Manager;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Brirarel.Util
{
    public static class BitmapHelper
    {
        private static readonly Paint _paint = new Paint();

        /// <summary>
        /// A zero or negative width or height skips subsampling and decodes at full resolution.
        /// </summary>
        public static Bitmap DecodeBitmapFromArray(ByteDataChunk data, int width, int height)
        {
            if (width > 0 && height > 0)
            {
                return DecodeBitmapFromArrayEffectively(data, width, height);
            }

            return DecodeBitmapFromArray(data);
        }

        public static Bitmap DecodeBitmapFromArray(ByteDataChunk data)
        {
            // Decodes only the Length bytes starting at BeginOffset, so the buffer may hold other
            // data around the image.
            return BitmapFactory.DecodeByteArray(data.Buffer, data.BeginOffset, data.Length);
        }

        /// <summary>
        /// If creating or drawing the bitmap throws, the same original object is returned unscaled.
        /// </summary>
        public static Bitmap ScaleBitmap(Bitmap originalImage, int wantedWidth, int wantedHeight)
        {
            try
            {
                Bitmap scaledImage = Bitmap.CreateBitmap(wantedWidth, wantedHeight, Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(scaledImage);
                Matrix matrix = new Matrix();
                // The x and y factors are independent, so aspect ratio is not preserved; for
                // example, 200x100 scaled to 100x100 uses factors 0.5 and 1.0.
                matrix.SetScale((float)wantedWidth / originalImage.Width, (float)wantedHeight / originalImage.Height);
                canvas.DrawBitmap(originalImage, matrix, _paint);
                return scaledImage;
            }
            catch (Exception e)
            {
                ApplicationManager.Log.LogError(e, "3e70ada9-0d6b-4a6f-a4e9-69980a09704a", "ScaleBitmap", false);
            }

            return originalImage;
        }

        /// <summary>
        /// Extension method that recycles only a BitmapDrawable whose bitmap is non-null and not
        /// already recycled; other drawable types are left alone.
        /// </summary>
        public static void RecycleBitmap(this ImageView imageView)
        {
            try
            {
                BitmapDrawable drawable = imageView.Drawable as BitmapDrawable;
                if (IsValidBitmap(drawable))
                {
                    drawable.Bitmap.Recycle();
                }
            }
            catch (Exception e)
            {
                ApplicationManager.Log.LogError(e, "2af99fa9-a12f-4f9d-8127-66ad19065fc1", "RecycleBitmap", false);
            }
        }

        private static bool IsValidBitmap(BitmapDrawable bitmapDrawable)
        {
            return bitmapDrawable != null && bitmapDrawable.Bitmap != null && !bitmapDrawable.Bitmap.IsRecycled;
        }

        private static Bitmap DecodeBitmapFromArrayEffectively(ByteDataChunk data, int width, int height)
        {
            // With InJustDecodeBounds set, the first decode fills only OutWidth and OutHeight. The
            // flag must be cleared before the second decode, or no pixels would be produced.
            using (BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true })
            {
                BitmapFactory.DecodeByteArray(data.Buffer, data.BeginOffset, data.Length, options);
                options.InSampleSize = CalculateInSampleSize(options, width, height);
                options.InJustDecodeBounds = false;
                return BitmapFactory.DecodeByteArray(data.Buffer, data.BeginOffset, data.Length, options);
            }
        }

        /// <summary>
        /// Worked example: a 4000x3000 source with a requested 1000x800 is wider than tall, so the
        /// ratio is 3000/800 = 3.75, which truncates to 3.
        /// </summary>
        private static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1;
            if (height > reqHeight || width > reqWidth)
            {
                // Divides the shorter source side by the matching requested side: height for wide
                // images, width otherwise.
                inSampleSize = width > height ? height / reqHeight : width / reqWidth;
            }

            // Truncates toward zero, and any result below 1 (for example a ratio of 0.8) becomes
            // 1.
            return (int)inSampleSize >= 1 ? (int)inSampleSize : 1;
        }


    }
}
