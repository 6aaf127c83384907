// Stand-in for Java.Lang.Math: named by an alias in the app; the app calls none of its members.
namespace Java.Lang
{
    public sealed class Math : Object
    {
        Math() { }
    }
}
