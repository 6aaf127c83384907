// Stand-in for Java.Lang.Reflect.Field: a field of a stand-in object, over .NET reflection.
namespace Java.Lang.Reflect
{
    public sealed class Field : Object
    {
        readonly System.Reflection.FieldInfo field;
        internal Field(System.Reflection.FieldInfo field) { this.field = field; }

        public bool Accessible { get; set; }

        public Object Get(Object obj) => (Object)field.GetValue(field.IsStatic ? null : obj);
    }
}
