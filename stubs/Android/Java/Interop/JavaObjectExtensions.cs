// Stand-in for Java.Interop.JavaObjectExtensions: JavaCast is a plain .NET cast here (no JVM peers).
using Android.Runtime;

namespace Java.Interop
{
    public static class JavaObjectExtensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject => (TResult)instance;
    }
}
