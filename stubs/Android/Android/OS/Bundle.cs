// Stand-in for Android.OS.Bundle: a map of keys to values (saved state, intent extras, push payloads).
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle b) { PutAll(b); }

        public bool ContainsKey(string key) => map.ContainsKey(key);
        public void PutAll(Bundle bundle) { foreach (var e in bundle.map) map[e.Key] = e.Value; }

        public void PutBoolean(string key, bool value) => map[key] = value;
        public void PutInt(string key, int value) => map[key] = value;
        public void PutString(string key, string value) => map[key] = value;
        public void PutStringArray(string key, string[] value) => map[key] = value;

        public bool GetBoolean(string key) => GetBoolean(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public int GetInt(string key) => GetInt(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public long GetLong(string key, long defaultValue) => Get(key, defaultValue);
        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get<string>(key, null) ?? defaultValue;
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
        public IParcelable GetParcelable(string key) => Get<IParcelable>(key, null);
        public string[] GetStringArray(string key) => Get<string[]>(key, null);

        internal void Set(string key, object value) => map[key] = value;

        T Get<T>(string key, T defaultValue) => map.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
    }

    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    /// <summary>A parcel: values written and read back in order.</summary>
    public sealed class Parcel : Java.Lang.Object
    {
        readonly List<object> values = new List<object>();
        int position;

        public static Parcel Obtain() => new Parcel();
        /// <summary>
        /// Nothing ever adds to values, so this throws; Android's readInt returns 0 past the end of
        /// the data.
        /// </summary>
        public int ReadInt() => (int)values[position++];
        /// <summary>
        /// Does nothing; Android returns the parcel to its pool here.
        /// </summary>
        public void Recycle() { }
    }
}
