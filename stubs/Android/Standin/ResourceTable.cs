// Stand-in support (not an Android type): the app's resources as aapt would compile them. Ids come from the app's
// generated Resource class (by reflection), files and values from the app's resource XML folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Standin
{
    public static class ResourceTable
    {
        static readonly Dictionary<int, (string Kind, string Name)> Names = new Dictionary<int, (string, string)>();
        static readonly Dictionary<(string, string), int> Ids = new Dictionary<(string, string), int>();
        static readonly Dictionary<(string, string), string> Values = new Dictionary<(string, string), string>();
        static readonly List<(int[] Attrs, string Name, Dictionary<int, string> Indexes)> Styleables = new List<(int[], string, Dictionary<int, string>)>();
        static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>
        {
            ["Attribute"] = "attr", ["Animation"] = "anim", ["Boolean"] = "bool", ["Dimension"] = "dimen",
        };

        /// <summary>The folder of the app's resource XML (layout/, values/, menu/, xml/, drawable/ ...).</summary>
        public static string ResourcesDir { get; private set; }

        public static void Register(Type resourceClass, string resourcesDir = null)
        {
            ResourcesDir = resourcesDir ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var nested in resourceClass.GetNestedTypes())
            {
                string kind = Kinds.TryGetValue(nested.Name, out var k) ? k : nested.Name.ToLowerInvariant();
                var fields = nested.GetFields(BindingFlags.Public | BindingFlags.Static);
                if (nested.Name == "Styleable")
                {
                    foreach (var f in fields.Where(f => f.FieldType == typeof(int[])))
                    {
                        var indexes = fields.Where(i => i.FieldType == typeof(int) && i.Name.StartsWith(f.Name + "_"))
                            .ToDictionary(i => (int)i.GetValue(null), i => i.Name.Substring(f.Name.Length + 1));
                        Styleables.Add(((int[])f.GetValue(null), f.Name, indexes));
                    }
                    continue;
                }
                foreach (var f in fields.Where(f => f.FieldType == typeof(int)))
                {
                    int id = (int)f.GetValue(null);
                    Names[id] = (kind, f.Name);
                    Ids[(kind, f.Name)] = id;
                }
            }
            var values = Path.Combine(ResourcesDir, "values");
            if (Directory.Exists(values))
                foreach (var file in Directory.GetFiles(values, "*.xml"))
                    foreach (var e in XDocument.Load(file).Root.Elements())
                    {
                        string name = (string)e.Attribute("name");
                        if (name == null) continue;
                        if (e.Name.LocalName == "public" && (string)e.Attribute("id") is string hex)
                        {
                            int id = Convert.ToInt32(hex, 16);
                            Names.TryAdd(id, ((string)e.Attribute("type"), name));
                            Ids.TryAdd(((string)e.Attribute("type"), name), id);
                            continue;
                        }
                        string kind = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                        Values[(kind, name.Replace('.', '_'))] = e.Value;
                    }
        }

        public static (string Kind, string Name) GetName(int id) =>
            Names.TryGetValue(id, out var n) ? n : throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));

        /// <summary>The id of a resource, or 0 when the app has none of that kind and name.</summary>
        public static int GetId(string kind, string name) => Ids.TryGetValue((kind, name.Replace('.', '_')), out var id) ? id : 0;

        /// <summary>The id a reference like "@+id/x", "@id/x" or "@drawable/y" names; 0 when it is no reference.</summary>
        public static int GetId(string reference)
        {
            if (reference == null || !reference.StartsWith("@")) return 0;
            var parts = reference.TrimStart('@', '+').Split('/');
            return parts.Length == 2 ? GetId(parts[0].Split(':').Last(), parts[1]) : 0;
        }

        /// <summary>The path of the XML file of a layout, menu, xml or drawable id.</summary>
        public static string GetXmlPath(int id)
        {
            var (kind, name) = GetName(id);
            var dir = Path.Combine(ResourcesDir, kind);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f =>
                string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;
            return file ?? throw new Android.Content.Res.Resources.NotFoundException("File res/" + kind + "/" + name + ".xml");
        }

        public static string GetString(int id) => ResolveValue(Lookup("string", id));

        public static int GetColor(int id) => ParseColor(ResolveValue(Lookup("color", id)));

        /// <summary>Resolves "@string/x", "@color/y" ... to the value they name; other text is returned as it is.</summary>
        public static string ResolveValue(string value)
        {
            for (int depth = 0; value != null && value.StartsWith("@") && value.Contains('/') && depth < 10; depth++)
            {
                var parts = value.TrimStart('@').Split('/');
                if (!Values.TryGetValue((parts[0], parts[1].Replace('.', '_')), out var next)) break;
                value = next;
            }
            return value;
        }

        /// <summary>Parses "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB" (or a reference to one) to an ARGB int.</summary>
        public static int ParseColor(string value)
        {
            var hex = ResolveValue(value).Trim().TrimStart('#');
            if (hex.Length <= 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6) hex = "FF" + hex;
            return (int)uint.Parse(hex, NumberStyles.HexNumber);
        }

        /// <summary>The attribute names ("android_indeterminate", "indeterminateState") of a styleable's int[], by index.</summary>
        public static string[] GetStyleableAttributeNames(int[] attrs)
        {
            var s = Styleables.FirstOrDefault(x => ReferenceEquals(x.Attrs, attrs));
            return Enumerable.Range(0, attrs.Length).Select(i => s.Indexes != null && s.Indexes.TryGetValue(i, out var n) ? n : null).ToArray();
        }

        static string Lookup(string kind, int id)
        {
            var (k, name) = GetName(id);
            if (k != kind || !Values.TryGetValue((kind, name), out var value))
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            return value;
        }
    }
}
