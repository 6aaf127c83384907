/*
 * Profile for firmware 2.3.0 with every flag off, and also AndroidOSHelper's fallback profile.
 */
namespace Brirarel.Util
{
    public class Gingerbread : AndroidOSVersion
    {
        public Gingerbread()
        {
            Version = new FirmwareVersion(2,3,0);
            SupportHoloTheme = false;
            SupportH264Codec = false;
            DecodeH264VideoMore2Mpx = false;
        }
    }
}
