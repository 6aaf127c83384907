// Stand-in for Android.OS.Storage.StorageManager: present because the app imports its namespace; nothing calls it.
namespace Android.OS.Storage
{
    public class StorageManager : Java.Lang.Object
    {
        StorageManager() { }
    }
}
