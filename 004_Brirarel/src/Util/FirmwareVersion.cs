/*
 * Holds a major.minor.build version; equality and both comparison operators look only at Major and
 * Minor, so Build never affects them. NullFirmwareVersion is a null object whose parts are all -1
 * and whose IsNull is true.
 */
namespace Brirarel.Util
{
    public class FirmwareVersion
    {
        public int Major
        {
            get;
            private set;
        }

        public int Minor
        {
            get;
            private set;
        }

        public int Build { get; set; }
        
        public FirmwareVersion(int major, int minor, int build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        /// <summary>
        /// Build is ignored, so 5.0.1 and 5.0.7 count as equal.
        /// </summary>
        public static bool IsEquals(FirmwareVersion ver1, FirmwareVersion ver2 )
        {
            return ver1.Major == ver2.Major && ver1.Minor == ver2.Minor;
        }

        /// <summary>
        /// Major decides when it differs (5.1 &gt; 4.9); otherwise Minor decides (5.2 &gt; 5.1).
        /// 5.1.9 &gt; 5.1.0 is false, because Build is not compared.
        /// </summary>
        public static bool operator >(FirmwareVersion ver1, FirmwareVersion ver2)
        {
            if (ver1.Major != ver2.Major) 
                return ver1.Major > ver2.Major;
                        
            return ver1.Minor > ver2.Minor;
        }

        public static bool operator <(FirmwareVersion ver1, FirmwareVersion ver2)
        {
            if (ver1.Major != ver2.Major)
                return ver1.Major < ver2.Major;

            return ver1.Minor < ver2.Minor;
        }

        public virtual bool IsNull
        {
            get { return false; }
        }
    }

    public class NullFirmwareVersion : FirmwareVersion
    {
        /// <summary>
        /// With -1 in every part it compares below any version whose parts are non-negative.
        /// </summary>
        public NullFirmwareVersion() : base(-1, -1, -1) { }

        public override bool IsNull
        {
            get { return true; }
        }
    }
}
