// Stand-in support (not an Android type): the layout inflater's work. Element names are resolved in Android.Widget /
// Android.Views (no dot) or by full class name, case-insensitively, across loaded assemblies (dotted names); views are
// made through their (Context, IAttributeSet) constructor; OnFinishInflate runs bottom-up; <include> and <merge> work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace Standin
{
    public static class Inflater
    {
        static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static int assemblyCount;

        public static View Inflate(Context context, string path, ViewGroup root, bool attachToRoot)
        {
            var element = XDocument.Load(path, LoadOptions.SetLineInfo).Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(context, element, root);
                return root;
            }
            var view = CreateView(context, element);
            var attrs = new XmlAttributeSet(element);
            ViewGroup.LayoutParams lp = root?.GenerateLayoutParams(attrs);
            if (root != null && !attachToRoot) view.LayoutParameters = lp;
            InflateChildren(context, element, view);
            view.FinishInflate();
            if (root != null && attachToRoot) { root.AddView(view, lp); return root; }
            return view;
        }

        static void InflateChildren(Context context, XElement parent, View parentView)
        {
            foreach (var e in parent.Elements())
            {
                var name = e.Name.LocalName;
                // These tags are skipped here, whereas Android's inflater makes requestFocus give
                // focus to the parent view and makes tag set a keyed tag on it.
                if (name == "requestFocus" || name == "tag") continue;
                // Child elements under a view that is not a ViewGroup are silently dropped here,
                // whereas Android's inflater fails on them.
                if (!(parentView is ViewGroup group)) continue;
                if (name == "include")
                {
                    int layout = ResourceTable.GetId((string)e.Attribute("layout"));
                    int before = group.ChildCount;
                    Inflate(context, ResourceTable.GetXmlPath(layout), group, true);
                    var attrs = new XmlAttributeSet(e);
                    int id = Attrs.GetId(attrs, "id", View.NoId);
                    if (group.ChildCount == before + 1)
                    {
                        var included = group.GetChildAt(before);
                        if (id != View.NoId) included.Id = id;
                        if (Attrs.Raw(attrs, "layout_width") != null && Attrs.Raw(attrs, "layout_height") != null)
                            included.LayoutParameters = group.GenerateLayoutParams(attrs);
                        var visibility = Attrs.GetEnum(attrs, "visibility", (ViewStates)(-1));
                        if ((int)visibility != -1) included.Visibility = visibility;
                    }
                    continue;
                }
                var view = CreateView(context, e);
                var lp = group.GenerateLayoutParams(new XmlAttributeSet(e));
                InflateChildren(context, e, view);
                group.AddView(view, lp);
                // OnFinishInflate runs after the view has been added to its parent here; Android
                // runs it before adding the view.
                view.FinishInflate();
            }
        }

        static View CreateView(Context context, XElement e)
        {
            var name = e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName;
            var type = Resolve(name) ?? throw new InflateException(Where(e) + ": Error inflating class " + name);
            try
            {
                return (View)Activator.CreateInstance(type, context, new XmlAttributeSet(e));
            }
            catch (TargetInvocationException ex)
            {
                throw new InflateException(Where(e) + ": Error inflating class " + name + ": " + ex.InnerException?.Message, ex.InnerException);
            }
        }

        static string Where(XElement e) => "Binary XML file line #" + ((System.Xml.IXmlLineInfo)e).LineNumber;

        /// <summary>A type of a loaded assembly by full name, case-insensitively (layout_behavior and the like).</summary>
        public static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType(name, false, true)).FirstOrDefault(t => t != null);

        /// <summary>The view type an element name stands for, or null.</summary>
        public static Type Resolve(string name)
        {
            // Names without a dot try only Android.Widget and then Android.Views, and the lookup
            // ignores case, whereas Android's phone inflater also tries android.webkit and
            // android.app and matches class names exactly.
            if (!name.Contains('.')) return Resolve("Android.Widget." + name) ?? Resolve("Android.Views." + name);
            lock (Types)
            {
                if (Types.TryGetValue(name, out var t)) return t;
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (assemblies.Length == assemblyCount) return null;
                assemblyCount = assemblies.Length;
                foreach (var a in assemblies)
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                    foreach (var x in types)
                        if (typeof(View).IsAssignableFrom(x) && !x.IsAbstract && x.FullName != null && !Types.ContainsKey(x.FullName.Replace('+', '.')))
                            Types[x.FullName.Replace('+', '.')] = x;
                }
                return Types.TryGetValue(name, out t) ? t : null;
            }
        }
    }
}
