using Android.App;
using Android.OS;
using Android.Provider;

namespace Core.DeviceInfo
{
    /// <summary>
    /// This phone as Android describes it: the Android id, the model, the OS release and the app's
    /// version name.
    /// </summary>
    public class AndroidDeviceInfo : IDeviceInfo
    {
        public string Id => Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);

        public string DeviceName => Build.Model;

        public string SystemName => "Android";

        public string SystemVersion => Build.VERSION.Release;

        public string AppVersion => Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
    }
}
