// Stand-in for Java.Util.Locale: language and country of a .NET culture.
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        readonly CultureInfo culture;

        /// <summary>
        /// Unlike Java, which keeps any language string, a name that .NET cannot find as a culture
        /// throws here.
        /// </summary>
        public Locale(string language) : this(new CultureInfo(language)) { }
        internal Locale(CultureInfo culture) { this.culture = culture; }

        public static Locale Default => new Locale(CultureInfo.CurrentCulture.Name.Length == 0 ? new CultureInfo("en-US") : CultureInfo.CurrentCulture);

        public string Language => culture.TwoLetterISOLanguageName;
        public string Country
        {
            get
            {
                if (culture.IsNeutralCulture || culture.Name.Length == 0) return "";
                try { return new RegionInfo(culture.Name).TwoLetterISORegionName; } catch { return ""; }
            }
        }

        public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
    }
}
