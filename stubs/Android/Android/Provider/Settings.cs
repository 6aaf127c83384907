// Stand-in for Android.Provider.Settings: the secure settings the app reads (the device's Android id, made from the
// machine and the app's data folder, so it stays the same for one installation).
using System;
using System.Security.Cryptography;
using System.Text;
using Android.Content;

namespace Android.Provider
{
    public sealed class Settings : Java.Lang.Object
    {
        Settings() { }

        public sealed class Secure : Java.Lang.Object
        {
            public const string AndroidId = "android_id";

            Secure() { }

            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId) return null;
                var hash = SHA256.HashData(Encoding.UTF8.GetBytes(System.Environment.MachineName + "|" + Standin.Platform.DataDir));
                return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
            }
        }
    }
}
