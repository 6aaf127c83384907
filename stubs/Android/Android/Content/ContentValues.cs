// Stand-in for Android.Content.ContentValues: column names and values for SQLiteDatabase.Insert/Update.
using System.Collections.Generic;

namespace Android.Content
{
    public sealed class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void Put(string key, string value) => Values[key] = value;
        public void Put(string key, int value) => Values[key] = value;
        public void Put(string key, long value) => Values[key] = value;
        public void Put(string key, bool value) => Values[key] = value;
        public void Put(string key, double value) => Values[key] = value;
        public void PutNull(string key) => Values[key] = null;
        public int Size() => Values.Count;
    }
}
