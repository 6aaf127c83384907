// Stand-in for Android.OS.Build: the phone the host plays runs Android 9 (API 28).
namespace Android.OS
{
    public static class Build
    {
        public static string Model => "Standin Phone";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Release => "9";
        }
    }

    public enum BuildVersionCodes
    {
        JellyBean = 16, Kitkat = 19, Lollipop = 21, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28,
    }
}
