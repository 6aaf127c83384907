// Stand-in for Android.Widget.ImageView, ImageButton and ProgressBar: the image (bitmap, drawable or resource id),
// scale type and tint are kept for the host to show.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Each image setter keeps only its own form of image and clears the other two, and BitmapsSet
    /// counts calls to SetImageBitmap.
    /// </summary>
    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            ImageResource = Standin.Attrs.GetId(attrs, "src", 0);
        }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public int ImageResource { get; private set; }
        public Color? ColorFilter { get; private set; }
        public bool AdjustViewBounds { get; private set; }
        ScaleType scaleType = ScaleType.FitCenter;

        /// <summary>Stand-in: how many bitmaps were set (the host shows it, so a stream of frames is seen).</summary>
        public int BitmapsSet { get; private set; }

        public virtual void SetImageBitmap(Bitmap bm) { BitmapsSet++; ImageBitmap = bm; Drawable = bm == null ? null : new BitmapDrawable(Resources, bm); ImageResource = 0; }
        public virtual void SetImageDrawable(Drawable drawable) { Drawable = drawable; ImageBitmap = null; ImageResource = 0; }
        public virtual void SetImageResource(int resId) { ImageResource = resId; ImageBitmap = null; Drawable = null; }
        public void SetColorFilter(Color color) => ColorFilter = color;
        /// <summary>
        /// The PorterDuff mode is ignored here; Android blends the color using the given mode.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;
        public void SetAdjustViewBounds(bool adjustViewBounds) => AdjustViewBounds = adjustViewBounds;
        public void SetScaleType(ScaleType scaleType) => this.scaleType = scaleType;
        public ScaleType GetScaleType() => scaleType;

        /// <summary>
        /// Only four scale types exist here, while Android's ImageView.ScaleType also has
        /// CenterCrop, CenterInside, FitStart and FitEnd.
        /// </summary>
        public sealed class ScaleType : Java.Lang.Object
        {
            readonly string name;
            ScaleType(string name) { this.name = name; }
            public static readonly ScaleType Center = new ScaleType("CENTER");
            public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");
            public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
            public static readonly ScaleType Matrix = new ScaleType("MATRIX");
            public override string ToString() => name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Clickable = Standin.Attrs.GetBool(attrs, "clickable", true); }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Indeterminate = Standin.Attrs.GetBool(attrs, "indeterminate", true);
            Max = Standin.Attrs.GetInt(attrs, "max", 100);
        }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable IndeterminateDrawable { get; set; } = new Standin.PlainDrawable();
        public bool Indeterminate { get; set; } = true;
        public int Max { get; set; } = 100;
    }

    public class NumberPicker : LinearLayout
    {
        int value;

        public NumberPicker(Context context) : base(context) { }
        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public NumberPicker(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected NumberPicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int MinValue { get; set; }
        public int MaxValue { get; set; }

        public int Value
        {
            get => value;
            set => this.value = Math.Max(MinValue, Math.Min(MaxValue, value));
        }

        /// <summary>Stand-in: the user scrolls the wheel to a value.</summary>
        internal void Pick(int newValue) => Value = newValue;
    }
}
