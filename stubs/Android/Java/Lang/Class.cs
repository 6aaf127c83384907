// Stand-in for Java.Lang.Class: the runtime class of an object, over .NET reflection.
using System.Reflection;

namespace Java.Lang
{
    public sealed class Class : Object
    {
        readonly System.Type type;
        internal Class(System.Type type) { this.type = type; }

        public string Name => type.FullName;

        public Reflect.Field GetDeclaredField(string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                // Unlike Java's getDeclaredField, which checks only this class, this also searches
                // the base classes.
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return new Reflect.Field(f);
            }
            throw new NoSuchFieldException(name);
        }
    }
}
