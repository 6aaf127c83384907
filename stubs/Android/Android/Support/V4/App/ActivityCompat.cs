// Stand-in for Android.Support.V4.App.ActivityCompat: run-time permission requests go to Standin.Permissions (the
// phone's allow/deny dialog), whose answer reaches the activity's OnRequestPermissionsResult.
using Android.App;

namespace Android.Support.V4.App
{
    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            Standin.Permissions.Request(activity, permissions, requestCode);
    }
}
