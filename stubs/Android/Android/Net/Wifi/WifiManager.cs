// Stand-in for Android.Net.Wifi.WifiManager: present because the app imports its namespace; nothing calls it.
namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        WifiManager() { }
    }
}
