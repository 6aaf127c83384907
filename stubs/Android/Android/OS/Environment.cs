// Stand-in for Android.OS.Environment: the shared ("external") storage is a folder under Standin.Platform.DataDir.
using System.IO;

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = Path.Combine(Standin.Platform.DataDir, "external");
                // Creates the folder on every read; Android's getter does not create it.
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory, type);
    }
}
