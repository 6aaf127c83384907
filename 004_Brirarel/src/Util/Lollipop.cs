/*
 * Describes Android 5.0: version 5.0.0, with the Holo theme, the H.264 codec and H.264 decoding
 * above 2 Mpx all enabled.
 */
using Brirarel.Util;

namespace Brirarel.Util
{
    public class Lollipop: AndroidOSVersion
    {
        public Lollipop()
        {
            this.Version    = new FirmwareVersion(5, 0, 0);

            this.SupportHoloTheme           = true;
            this.SupportH264Codec           = true;
            this.DecodeH264VideoMore2Mpx    = true;
        }
    }
}
