// Stand-in for Android.Content.Res.Resources: strings and colours from Standin.ResourceTable, a fixed phone display
// (1080x1920 px at density 3) and a configuration with the system culture's locale.
using System;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        Resources() { }

        public Configuration Configuration { get; } = new Configuration();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics
        {
            WidthPixels = 1080, HeightPixels = 1920, Density = 3f, DensityDpi = 480, ScaledDensity = 3f, Xdpi = 442.45f, Ydpi = 443.35f,
        };

        public string GetString(int id) => Standin.ResourceTable.GetString(id);

        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(Standin.ResourceTable.GetColor(id));

        /// <summary>A picture file gives a BitmapDrawable, a colour a ColorDrawable, an XML drawable a Standin.ResourceDrawable.</summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            // Android inflates an XML drawable into its concrete class, such as a shape or a
            // selector; this stub returns a Standin.ResourceDrawable for every one.
            if (Standin.ResourceTable.GetName(id).Kind == "color") return new Android.Graphics.Drawables.ColorDrawable(GetColor(id));
            return Standin.ResourceTable.GetXmlPath(id).EndsWith(".xml", StringComparison.OrdinalIgnoreCase)
                ? new Standin.ResourceDrawable(id)
                : new Android.Graphics.Drawables.BitmapDrawable(this, Android.Graphics.BitmapFactory.DecodeResource(this, id));
        }

        public sealed class Theme : Java.Lang.Object
        {
            Theme() { }
        }

        public class NotFoundException : Android.Util.AndroidRuntimeException
        {
            public NotFoundException(string name) : base(name) { }
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }
}
