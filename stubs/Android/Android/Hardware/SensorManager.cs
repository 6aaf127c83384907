// Stand-in for Android.Hardware.SensorManager: present because the app imports its namespace; nothing calls it.
namespace Android.Hardware
{
    public class SensorManager : Java.Lang.Object
    {
        SensorManager() { }
    }
}
