// Stand-in for Android.Graphics.PorterDuff: the blend modes a colour filter uses.
namespace Android.Graphics
{
    public class PorterDuff : Java.Lang.Object
    {
        /// <summary>
        /// Only three of Android's blend modes exist here.
        /// </summary>
        public sealed class Mode : Java.Lang.Object
        {
            public static readonly Mode SrcIn = new Mode("SRC_IN");
            public static readonly Mode SrcAtop = new Mode("SRC_ATOP");
            public static readonly Mode Multiply = new Mode("MULTIPLY");
            readonly string name;
            Mode(string name) { this.name = name; }
            public override string ToString() => name;
        }
    }
}
