/*
 * Profile for firmware 4.4.0, with holo theme, H.264 and DecodeH264VideoMore2Mpx all enabled.
 */
namespace Brirarel.Util
{
    public class KitKat : AndroidOSVersion
    {
        public KitKat()
        {
            Version = new FirmwareVersion(4,4,0);
            SupportHoloTheme = true;
            SupportH264Codec = true;
            DecodeH264VideoMore2Mpx = true;
        }
    }
}
