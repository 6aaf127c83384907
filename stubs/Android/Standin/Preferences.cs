// Stand-in support (not an Android type): builds Preference objects from a preference XML element tree. Element
// names without a dot are Android.Support.V7.Preferences types; android.support.v7.preference.X is the same; other
// dotted names are the app's classes (by full name, case-insensitively).
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Support.V7.Preferences;

namespace Standin
{
    public static class Preferences
    {
        const string Package = "android.support.v7.preference.";

        public static Preference Build(Context context, XElement e, PreferenceManager manager, bool root = true)
        {
            var name = e.Name.LocalName;
            if (name.StartsWith(Package, StringComparison.OrdinalIgnoreCase)) name = name.Substring(Package.Length);
            var attrs = new XmlAttributeSet(e);
            Preference p;
            if (name == "PreferenceScreen") p = new PreferenceScreen(context, attrs);
            else
            {
                var type = name.Contains('.') ? Find(name) : typeof(Preference).Assembly.GetType("Android.Support.V7.Preferences." + name);
                if (type == null) throw new Android.Views.InflateException("Error inflating class " + e.Name.LocalName);
                p = (Preference)Activator.CreateInstance(type, context, attrs);
            }
            if (p is PreferenceGroup g) foreach (var c in e.Elements()) g.AddPreference(Build(context, c, manager, false));
            if (root) p.Attach(manager);
            return p;
        }

        static Type Find(string name) => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
        {
            try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); }
        }).FirstOrDefault(t => typeof(Preference).IsAssignableFrom(t) && string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>A TypedArray holding one attribute value (for OnGetDefaultValue).</summary>
        internal static Android.Content.Res.TypedArray Typed(string value) => new Android.Content.Res.TypedArray(new[] { value });
    }
}
