/*
 * Base class for per-release capability profiles. Subclasses fix the version and flags in their
 * constructors, and since every setter is protected, only DenyDecodeH264VideoMore2Mpx can change a
 * flag afterwards, and only to false.
 */
namespace Brirarel.Util
{
    public abstract class AndroidOSVersion
    {
        public FirmwareVersion Version
        {
            get;
            protected set;
        }

        public bool SupportHoloTheme
        {
            get;
            protected set;
        }

        public bool SupportH264Codec
        {
            get;
            protected set;
        }

        public bool DecodeH264VideoMore2Mpx
        {
            get;
            protected set;
        }

        public void DenyDecodeH264VideoMore2Mpx()
        {
            DecodeH264VideoMore2Mpx = false;
        }
    }
}
