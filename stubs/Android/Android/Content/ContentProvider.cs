// Stand-in for Android.Content.ContentProvider: the base of FileProvider; no other app asks for content here.
namespace Android.Content
{
    public abstract class ContentProvider : Java.Lang.Object
    {
    }
}
