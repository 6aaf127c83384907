/*
 * Profile for firmware 4.3.0, with holo theme and H.264 on and DecodeH264VideoMore2Mpx off.
 */
namespace Brirarel.Util
{
    public class JellyBean_4_3 : AndroidOSVersion
    {
        public JellyBean_4_3()
        {
            Version = new FirmwareVersion(4,3,0);
            SupportHoloTheme = true;
            SupportH264Codec = true;
            DecodeH264VideoMore2Mpx = false;
        }
    }
}
