// Stand-in for Android.Gms.Gcm.GcmListenerService: the host delivers a push by calling OnMessageReceived.
using Android.OS;

namespace Android.Gms.Gcm
{
    public abstract class GcmListenerService : Android.App.Service
    {
        public virtual void OnMessageReceived(string from, Bundle data) { }
    }
}
