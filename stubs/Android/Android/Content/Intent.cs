// Stand-in for Android.Content.Intent and ComponentName: an action, data, flags, a target class and extras.
using System;
using Android.OS;

namespace Android.Content
{
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext.PackageName, type); }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        /// <summary>
        /// This returns the intent's own bundle, so changes to it change the intent; Android's
        /// getter returns a copy.
        /// </summary>
        public Bundle Extras { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, string value) { Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { Put(name, value); return this; }
        public Intent PutExtra(string name, long value) { Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Put(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { Put(name, value); return this; }

        public Intent PutExtras(Bundle extras) { if (extras != null) (Extras ??= new Bundle()).PutAll(extras); return this; }
        public bool HasExtra(string name) => Extras?.ContainsKey(name) == true;

        public string GetStringExtra(string name) => Extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras == null ? defaultValue : Extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => Extras == null ? defaultValue : Extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras == null ? defaultValue : Extras.GetBoolean(name, defaultValue);
        public Bundle GetBundleExtra(string name) => Extras?.GetBundle(name);

        void Put(string name, object value) => (Extras ??= new Bundle()).Set(name, value);
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, Type type) { PackageName = pkg; ClassName = type.FullName; ComponentType = type; }

        public string PackageName { get; }
        public string ClassName { get; }
        /// <summary>The .NET class that ClassName names (stand-in: there is no class loader by name).</summary>
        internal Type ComponentType { get; }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, ClearTop = 0x4000000, NewTask = 0x10000000, SingleTop = 0x20000000, NoHistory = 0x40000000,
    }
}
