// Stand-in support (not an Android type): the settings of the phone that the host plays.
using System;
using System.Collections.Generic;
using System.IO;

namespace Standin
{
    public static class Platform
    {
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
        public const string AppNamespace = "http://schemas.android.com/apk/res-auto";

        static string dataDir;

        /// <summary>The app's data folder (shared preferences, files, cache, databases); the host's setting, default ./data.
        /// Its files folder is also Environment.SpecialFolder.Personal, as on Android.</summary>
        public static string DataDir
        {
            get => dataDir ?? (DataDir = Environment.GetEnvironmentVariable("BRIRAREL_DATA") ?? "data");
            set
            {
                dataDir = Path.GetFullPath(value);
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Directory.CreateDirectory(Path.Combine(dataDir, "files")).FullName);
            }
        }

        /// <summary>The app's package name (Context.PackageName); see <see cref="LoadManifest"/>.</summary>
        public static string PackageName { get; set; } = "brirarel";

        /// <summary>The app's version (PackageInfo.VersionName/VersionCode); see <see cref="LoadManifest"/>.</summary>
        public static string VersionName { get; set; } = "1.0";
        public static int VersionCode { get; set; } = 1;

        /// <summary>Takes the package name and version from the app's AndroidManifest.xml.</summary>
        public static void LoadManifest(string path)
        {
            var root = System.Xml.Linq.XDocument.Load(path).Root;
            System.Xml.Linq.XNamespace android = AndroidNamespace;
            PackageName = (string)root.Attribute("package") ?? PackageName;
            VersionName = (string)root.Attribute(android + "versionName") ?? VersionName;
            VersionCode = (int?)root.Attribute(android + "versionCode") ?? VersionCode;
        }

        /// <summary>Starts an activity for an intent (requestCode -1: no result wanted); set by the activity stack.</summary>
        public static Action<Android.Content.Context, Android.Content.Intent, int> StartActivityHandler;

        /// <summary>The receivers registered through Context.RegisterReceiver, with their filters and contexts.</summary>
        internal static readonly List<(Android.Content.BroadcastReceiver Receiver, Android.Content.IntentFilter Filter, Android.Content.Context Context)> Receivers =
            new List<(Android.Content.BroadcastReceiver, Android.Content.IntentFilter, Android.Content.Context)>();
    }
}
