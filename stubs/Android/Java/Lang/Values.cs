// Stand-in for Java.Lang's boxed values (Number, Integer, Boolean, String, Void): plain .NET values wrapped.
namespace Java.Lang
{
    public abstract class Number : Object
    {
        public abstract int IntValue();
    }

    public sealed class Integer : Number
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public override int IntValue() => value;
        public override string ToString() => value.ToString();
        public override bool Equals(object obj) => obj is Integer i && i.value == value;
        public override int GetHashCode() => value;
    }

    public sealed class Boolean : Object
    {
        readonly bool value;
        public Boolean(bool value) { this.value = value; }
        public bool BooleanValue() => value;
        public override string ToString() => value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean b && b.value == value;
        public override int GetHashCode() => value ? 1231 : 1237;
    }

    public sealed class String : Object
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        /// <summary>
        /// Uses .NET's string hash, not Java's hashCode as Xamarin's binding gives.
        /// </summary>
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Void : Object
    {
        Void() { }
    }
}
