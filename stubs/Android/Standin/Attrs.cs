// Stand-in support (not an Android type): the XML attributes of an inflated element as an IAttributeSet, and the
// readers the stand-in views use in their (Context, IAttributeSet) constructors.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Standin
{
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<(string Ns, string Name, string Value)> attrs;

        public XmlAttributeSet(XElement element)
        {
            attrs = element.Attributes().Where(a => !a.IsNamespaceDeclaration)
                .Select(a => (a.Name.NamespaceName, a.Name.LocalName, a.Value)).ToList();
        }

        public int AttributeCount => attrs.Count;
        public string GetAttributeName(int index) => attrs[index].Name;
        public string GetAttributeValue(int index) => attrs[index].Value;
        public string GetAttributeValue(string @namespace, string name)
        {
            foreach (var a in attrs) if (a.Name == name && (@namespace == null || a.Ns == @namespace)) return a.Value;
            return null;
        }
    }

    public static class Attrs
    {
        public static string Raw(IAttributeSet attrs, string name) => attrs?.GetAttributeValue(Platform.AndroidNamespace, name);

        /// <summary>An android: attribute with references to values (@string/x ...) resolved.</summary>
        public static string Get(IAttributeSet attrs, string name)
        {
            var v = Raw(attrs, name);
            return v == null ? null : ResourceTable.ResolveValue(v);
        }

        public static int GetId(IAttributeSet attrs, string name, int def)
        {
            var v = Raw(attrs, name);
            if (v == null) return def;
            int id = ResourceTable.GetId(v);
            return id != 0 ? id : def;
        }

        public static bool GetBool(IAttributeSet attrs, string name, bool def) => bool.TryParse(Get(attrs, name), out var b) ? b : def;

        public static int GetInt(IAttributeSet attrs, string name, int def) =>
            int.TryParse(Get(attrs, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : def;

        public static float GetFloat(IAttributeSet attrs, string name, float def) =>
            float.TryParse(Get(attrs, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : def;

        public static T GetEnum<T>(IAttributeSet attrs, string name, T def) where T : struct =>
            Enum.TryParse<T>(Get(attrs, name)?.Replace("_", ""), true, out var e) ? e : def;

        /// <summary>A size attribute in pixels: match_parent -1, wrap_content -2, dp/sp/px values converted.</summary>
        public static int GetSize(Context context, IAttributeSet attrs, string name, int def)
        {
            var v = Get(attrs, name);
            if (v == null) return def;
            if (v == "match_parent" || v == "fill_parent") return -1;
            if (v == "wrap_content") return -2;
            // Math.Round rounds halves to even and can give 0 here, e.g. 0.5 px gives 0 and 2.5 px
            // gives 2; Android's dimension-to-pixel conversion rounds halves away from zero and
            // turns any nonzero size into at least one pixel.
            return (int)Math.Round(Dimension(context, v));
        }

        public static float Dimension(Context context, string v)
        {
            var metrics = (context?.Resources ?? Android.Content.Res.Resources.System).DisplayMetrics;
            string num = new string(v.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float value = float.Parse(num, CultureInfo.InvariantCulture);
            // Only dp, dip and sp are scaled here; any other suffix, such as pt, in or mm, is
            // taken as plain pixels, unlike Android, which converts those units too.
            switch (v.Substring(num.Length))
            {
                case "dp": case "dip": return value * metrics.Density;
                case "sp": return value * metrics.ScaledDensity;
                default: return value;
            }
        }

        /// <summary>The XML name of a RelativeLayout rule ("below", "toRightOf", "alignParentTop" ...).</summary>
        public static string RuleName(Android.Widget.LayoutRules rule)
        {
            var n = rule.ToString();
            n = char.ToLowerInvariant(n[0]) + n.Substring(1);
            return n.EndsWith("Of") && !n.StartsWith("align") ? "to" + rule : n;
        }

        /// <summary>A gravity attribute ("center_vertical|end") as GravityFlags.</summary>
        public static Android.Views.GravityFlags GetGravity(IAttributeSet attrs, string name, Android.Views.GravityFlags def)
        {
            var v = Get(attrs, name);
            if (v == null) return def;
            var g = Android.Views.GravityFlags.NoGravity;
            foreach (var part in v.Split('|'))
                if (Enum.TryParse<Android.Views.GravityFlags>(part.Replace("_", ""), true, out var f)) g |= f;
            return g;
        }
    }
}
