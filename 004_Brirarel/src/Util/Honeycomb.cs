/*
 * Profile for firmware 3.0.0, with holo theme on and both H.264 flags off.
 */
namespace Brirarel.Util
{
    public class Honeycomb : AndroidOSVersion
    {
        public Honeycomb()
        {
            Version = new FirmwareVersion(3,0,0);
            SupportHoloTheme = true;
            SupportH264Codec = false;
            DecodeH264VideoMore2Mpx = false;
        }
    }
}
