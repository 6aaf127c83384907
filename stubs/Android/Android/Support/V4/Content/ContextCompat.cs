// Stand-in for Android.Support.V4.Content's ContextCompat, FileProvider and ResourcesCompat: resources and file URIs.
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);

        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Standin.Permissions.Check(permission);
    }

    public class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/" + string.Join("/", file.AbsolutePath.TrimStart('/').Split('/').Select(System.Uri.EscapeDataString)));
    }
}

namespace Android.Support.V4.Content.Res
{
    public class ResourcesCompat : Java.Lang.Object
    {
        /// <summary>
        /// The theme is ignored here, while the support library passes it on to Resources.getColor
        /// from API 23 on.
        /// </summary>
        public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetColor(id);
    }
}
