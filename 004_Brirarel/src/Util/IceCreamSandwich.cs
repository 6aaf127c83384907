/*
 * Profile for firmware 4.0.0, with holo theme on and both H.264 flags off.
 */
namespace Brirarel.Util
{
    public class IceCreamSandwich : AndroidOSVersion
    {
        public IceCreamSandwich()
        {
            Version = new FirmwareVersion(4,0,0);
            SupportHoloTheme = true;
            SupportH264Codec = false;
            DecodeH264VideoMore2Mpx = false;
        }
    }
}
