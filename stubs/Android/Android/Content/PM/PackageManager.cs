// Stand-in for Android.Content.PM.PackageManager and PackageInfo: the one installed package is the app itself, as the
// host describes it in Standin.Platform (package name and version from the manifest).
using System;

namespace Android.Content.PM
{
    public abstract class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new Manager();

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Standin.Platform.PackageName) throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = Standin.Platform.VersionName, VersionCode = Standin.Platform.VersionCode };
        }

        sealed class Manager : PackageManager { }

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MetaData = 128 }
}
