// Stand-in for Android.Gms.Iid: the app instance's push token, made once and kept in the app's data (as a device keeps it).
using System;
using Android.Content;

namespace Android.Gms.Iid
{
    public class InstanceID : Java.Lang.Object
    {
        readonly ISharedPreferences store;

        InstanceID(Context context) { store = context.GetSharedPreferences("com.google.android.gms.appid", FileCreationMode.Private); }

        public static InstanceID GetInstance(Context context) => new InstanceID(context);

        public string GetToken(string authorizedEntity, string scope, Android.OS.Bundle extras)
        {
            lock (typeof(InstanceID))
            {
                string key = authorizedEntity + "|" + scope;
                var token = store.GetString(key, null);
                if (token != null) return token;
                // The stub makes the token from a random GUID; the real call fetches it from
                // Google's servers.
                token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                store.Edit().PutString(key, token).Commit();
                return token;
            }
        }
    }

    public abstract class InstanceIDListenerService : Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
    }
}
