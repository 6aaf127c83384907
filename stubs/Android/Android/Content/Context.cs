// Stand-in for Android.Content.Context: the app's view of the phone (data folders, services, preferences, resources,
// broadcasts, starting activities); here backed by Standin.Platform and folders under Standin.Platform.DataDir.
using System;
using System.IO;
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string PowerService = "power";

        protected Context() { }
        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Context ApplicationContext => Android.App.Application.Context ?? this;
        public virtual string PackageName => Standin.Platform.PackageName;
        public virtual Resources Resources => Resources.System;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;
        public virtual Java.IO.File CacheDir => DataFolder("cache");

        public virtual Java.IO.File GetDatabasePath(string name) => new Java.IO.File(DataFolder("databases"), name);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Standin.SharedPreferences.Get(name);

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService: return Android.Views.LayoutInflater.From(this);
                case NotificationService: return Android.App.NotificationManager.Instance;
                case PowerService: return Android.OS.PowerManager.Instance;
                default: return null;
            }
        }

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
        {
            var names = Standin.ResourceTable.GetStyleableAttributeNames(attrs);
            var values = new string[attrs.Length];
            for (int i = 0; i < attrs.Length; i++)
            {
                // Values come only from the attribute set; Android also falls back to the theme
                // and styles when the set lacks an attribute, so here a missing attribute stays
                // null.
                if (set == null || names[i] == null) continue;
                bool framework = names[i].StartsWith("android_");
                values[i] = set.GetAttributeValue(framework ? Standin.Platform.AndroidNamespace : Standin.Platform.AppNamespace,
                    framework ? names[i].Substring(8) : names[i]);
            }
            return new TypedArray(values);
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Standin.Platform.Receivers) Standin.Platform.Receivers.Add((receiver, filter, this));
            // Always null here, so sticky broadcasts are never returned; Android returns the first
            // sticky intent that matches the filter.
            return null;
        }

        public virtual void SendBroadcast(Intent intent)
        {
            lock (Standin.Platform.Receivers)
                foreach (var r in Standin.Platform.Receivers.ToArray())
                    if (r.Filter.HasAction(intent.Action))
                        Standin.Looper.Post(() => r.Receiver.OnReceive(r.Context, intent));
        }

        public virtual void StartActivity(Intent intent) => Standin.Platform.StartActivityHandler?.Invoke(this, intent, -1);

        static Java.IO.File DataFolder(string name)
        {
            var path = Path.Combine(Standin.Platform.DataDir, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}
