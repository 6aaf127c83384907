// Stand-in support (not an Android type): the run-time permissions of the app. A request shows the phone's dialog
// (positive: allow, negative: deny) for permissions not yet granted; the answer goes to OnRequestPermissionsResult.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;

namespace Standin
{
    public static class Permissions
    {
        /// <summary>The permissions the user allowed (kept for the process, as on a phone until the app is reset).</summary>
        public static readonly HashSet<string> Granted = new HashSet<string>();

        public static Permission Check(string permission) => Granted.Contains(permission) ? Permission.Granted : Permission.Denied;

        public static void Request(Activity activity, string[] permissions, int requestCode)
        {
            void Answer() => Looper.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(Check).ToArray()));
            if (permissions.All(Granted.Contains)) { Answer(); return; }
            new AlertDialog.Builder(activity)
                .SetMessage("Allow " + Platform.PackageName + ": " + string.Join(", ", permissions) + "?")
                .SetPositiveButton("Allow", (s, e) => { Granted.UnionWith(permissions); Answer(); })
                .SetNegativeButton("Deny", (s, e) => Answer())
                .Show();
        }
    }
}
