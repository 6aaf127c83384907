// Stand-in for Android.Content.ContentResolver: the app's handle on content providers (only handed to Settings here).
namespace Android.Content
{
    public abstract class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new Resolver();

        sealed class Resolver : ContentResolver { }
    }
}
