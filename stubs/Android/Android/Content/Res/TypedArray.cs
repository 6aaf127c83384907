// Stand-in for Android.Content.Res.TypedArray: the attribute values (as written in the XML, references resolved) for
// the indexes of a styleable.
using System.Globalization;

namespace Android.Content.Res
{
    public class TypedArray : Java.Lang.Object
    {
        readonly string[] values;

        internal TypedArray(string[] values) { this.values = values; }

        public int Length() => values.Length;
        public bool HasValue(int index) => Value(index) != null;

        public bool GetBoolean(int index, bool defValue) => Value(index) is string v ? bool.Parse(v) : defValue;

        public int GetInteger(int index, int defValue) => Value(index) is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defValue;

        public string GetString(int index) => Value(index);

        public void Recycle() { }

        string Value(int index) => index >= 0 && index < values.Length ? Standin.ResourceTable.ResolveValue(values[index]) : null;
    }
}
