// Stand-in for Android.Graphics.Drawables: drawables keep their bounds, colour filter and content (a bitmap, layers).
namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        /// <summary>The colour and mode of the filter last set (stand-in: kept for the host to show, nothing is drawn).</summary>
        internal (Color Color, PorterDuff.Mode Mode)? ColorFilter { get; private set; }

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = (color, mode);

        public virtual Drawable Mutate() => this;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }

        public Color Color { get; set; }
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;

        public LayerDrawable(Drawable[] layers) { this.layers = layers; }

        public Drawable GetDrawable(int index) => layers[index];
    }
}
