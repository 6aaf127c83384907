// Stand-in support (not an Android type): shared preferences kept, as on Android, in one XML file per name under
// DataDir/shared_prefs, written on Commit/Apply.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;

namespace Standin
{
    public sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> Opened = new Dictionary<string, SharedPreferences>();

        readonly string path;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                string v = (string)e.Attribute("value");
                values[(string)e.Attribute("name")] = e.Name.LocalName switch
                {
                    "int" => int.Parse(v), "long" => long.Parse(v), "boolean" => bool.Parse(v), _ => (object)e.Value,
                };
            }
        }

        /// <summary>The preferences of a name (one object per name, as on Android).</summary>
        public static SharedPreferences Get(string name)
        {
            lock (Opened)
            {
                var file = Path.Combine(Platform.DataDir, "shared_prefs", name + ".xml");
                if (!Opened.TryGetValue(file, out var p)) Opened[file] = p = new SharedPreferences(file);
                return p;
            }
        }

        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => (bool)Value(key, defValue);
        public int GetInt(string key, int defValue) => (int)Value(key, defValue);
        public string GetString(string key, string defValue) => (string)Value(key, defValue);

        object Value(string key, object defValue) { lock (values) return values.TryGetValue(key, out var v) ? v : defValue; }

        /// <summary>
        /// This stub returns true or lets an I/O exception through, unlike Android's commit, which
        /// returns false when the file cannot be written.
        /// </summary>
        bool Write(Dictionary<string, object> changes)
        {
            lock (values)
            {
                foreach (var c in changes)
                    if (c.Value == null) values.Remove(c.Key); else values[c.Key] = c.Value;
                var root = new XElement("map", values.Select(v => v.Value is string s
                    ? new XElement("string", new XAttribute("name", v.Key), s)
                    : new XElement(v.Value is bool ? "boolean" : v.Value is long ? "long" : "int", new XAttribute("name", v.Key),
                        new XAttribute("value", v.Value is bool b ? (b ? "true" : "false") : v.Value.ToString()))));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                new XDocument(root).Save(path);
                return true;
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            internal Editor(SharedPreferences owner) { this.owner = owner; }

            /// <summary>
            /// In this stub Apply writes the file before it returns, unlike Android, which updates
            /// memory at once and writes the file in the background.
            /// </summary>
            public void Apply() => Commit();
            public bool Commit() => owner.Write(changes);
            public ISharedPreferencesEditor Remove(string key) { changes[key] = null; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutInt(string key, int value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
        }
    }
}
