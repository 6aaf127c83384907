/*
 * Profile for firmware 2.2.0, with holo theme and both H.264 flags disabled.
 */
namespace Brirarel.Util
{
    public class Froyo : AndroidOSVersion
    {
        public Froyo()
        {
            Version = new FirmwareVersion(2,2,0);
            SupportHoloTheme = false;
            SupportH264Codec = false;
            DecodeH264VideoMore2Mpx = false;
        }
    }
}
