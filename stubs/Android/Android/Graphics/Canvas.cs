// Stand-in for Android.Graphics.Canvas, Paint and Matrix: drawing on a bitmap through SkiaSharp.
using SkiaSharp;

namespace Android.Graphics
{
    public class Canvas : Java.Lang.Object
    {
        readonly SKCanvas native;

        /// <summary>
        /// This accepts any bitmap, while Android throws IllegalStateException for an immutable
        /// bitmap, and decoded bitmaps are immutable by default.
        /// </summary>
        public Canvas(Bitmap bitmap) { native = new SKCanvas(bitmap.Native); }
        internal Canvas(SKCanvas native) { this.native = native; }

        public int Width => native.DeviceClipBounds.Width;
        public int Height => native.DeviceClipBounds.Height;

        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
        {
            native.Save();
            native.Concat(matrix.Native);
            using (var p = paint?.ToNative()) native.DrawBitmap(bitmap.Native, 0, 0, p);
            native.Restore();
            native.Flush();
        }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            using (var p = paint.ToNative()) native.DrawLine(startX, startY, stopX, stopY, p);
            native.Flush();
        }

        /// <summary>Stand-in: the rectangles of some area drawn so far, for the host's screen.</summary>
        internal int FilledRects;

        public void DrawRect(Rect r, Paint paint)
        {
            if (r.Width() > 0 && r.Height() > 0) FilledRects++;
            using (var p = paint.ToNative()) native.DrawRect(SKRect.Create(r.Left, r.Top, r.Width(), r.Height()), p);
            native.Flush();
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            using (var p = paint.ToNative())
            using (var font = new SKFont { Size = paint.TextSize })
                native.DrawText(text, x, y, SKTextAlign.Left, font, p);
            native.Flush();
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = Color.Black;
        public float TextSize { get; set; } = 12f;
        public float StrokeWidth { get; set; }
        Style style = Style.Fill;

        public void SetStyle(Style style) { this.style = style; }

        internal SKPaint ToNative() => new SKPaint
        {
            Color = (uint)Color.ToArgb(),
            StrokeWidth = StrokeWidth,
            Style = style == Style.Stroke ? SKPaintStyle.Stroke : style == Style.FillAndStroke ? SKPaintStyle.StrokeAndFill : SKPaintStyle.Fill,
        };

        public sealed class Style : Java.Lang.Object
        {
            public static readonly Style Fill = new Style();
            public static readonly Style Stroke = new Style();
            public static readonly Style FillAndStroke = new Style();
            Style() { }
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Native { get; private set; } = SKMatrix.Identity;

        public void SetScale(float sx, float sy) { Native = SKMatrix.CreateScale(sx, sy); }
    }
}
