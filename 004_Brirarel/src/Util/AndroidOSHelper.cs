/*
 * Chooses a capability profile for the running Android release and exposes its flags, along with a
 * separate H.264 on/off switch. The constructor parses Build.VERSION.Release into a
 * FirmwareVersion. If parsing throws, it logs the error and gets a NullFirmwareVersion; when the
 * result reports IsNull, the profile falls back to Gingerbread. Otherwise
 * DetermineCurrentOsVersion caps the version at Lollipop, then looks for an exact match in the
 * known list, and uses Gingerbread if none matches.
 */
using System;
using System.Collections.Generic;
using Brirarel.Util.OSVersions;
using Manager;
using Android.OS;

namespace Brirarel.Util
{
    public class AndroidOSHelper
    {
        public AndroidOSVersion CurrentVersion { get; private set; }
        /// <summary>
        /// Scanned in order by DetermineCurrentOsVersion, and the first entry whose version
        /// IsEquals the firmware is returned. Entries are shared instances, so changes to a matched
        /// entry persist in the list.
        /// </summary>
        private readonly List<AndroidOSVersion> _existingAndroidVersions = new List<AndroidOSVersion>(8)
        {
            new Froyo(),
            new Gingerbread(), 
            new IceCreamSandwich(),
            new JellyBean_4_1(),
            new JellyBean_4_2(),
            new JellyBean_4_3(),
            new KitKat(),
            new Lollipop(),
        };
        /// <summary>
        /// Ceiling profile, returned for any firmware that compares greater than its version.
        /// </summary>
        private readonly AndroidOSVersion _latestAndroidOS = new Lollipop();
        /// <summary>
        /// User-level switch that starts enabled and is independent of the profile's
        /// SupportH264Codec flag; callers check both.
        /// </summary>
        private bool _useH264Codec = true;

        public AndroidOSHelper()
        {
            FirmwareVersion firmware = GetFirmwareVersion();
	        CurrentVersion = firmware.IsNull ? new Gingerbread() : DetermineCurrentOsVersion(firmware);
        }

        public bool IsDecodeH264VideoMore2Mpx()
        {
            return CurrentVersion.DecodeH264VideoMore2Mpx;
        }

        /// <summary>
        /// Mutates the shared CurrentVersion instance, so IsDecodeH264VideoMore2Mpx returns false
        /// from then on for the life of this helper.
        /// </summary>
        public void DenyDecodeH264VideoMore2Mpx()
        {
            CurrentVersion.DenyDecodeH264VideoMore2Mpx();
        }

        public void UseH264Video(bool enable)
        {
            _useH264Codec = enable;
        }

        public bool IsH264Enabled()
        {
            return _useH264Codec;
        }

        public bool IsSupportH264Codec()
        {
            return CurrentVersion.SupportH264Codec;
        }

        public bool IsSupportHoloTheme()
        {
            return CurrentVersion.SupportHoloTheme;
        }

        private FirmwareVersion GetFirmwareVersion()
        {
            try
            {
                var parser = new FirmwareVersionParser();
                string versionAsString = Build.VERSION.Release;
                return parser.Parse(versionAsString);
            }
            catch (Exception e)
            {
                ApplicationManager.Log?.LogError(e,"AD67D247-6B12-4C8E-AAF9-E355476DCD05", "Error while getting firmware version", false);
                return new NullFirmwareVersion();
            }
        }

        private AndroidOSVersion DetermineCurrentOsVersion(FirmwareVersion firmware)
        {
            // Newer releases reuse the newest profile instead of falling through to the
            // Gingerbread default.
            if (firmware > _latestAndroidOS.Version)
            {
                return _latestAndroidOS;
            }

            foreach (AndroidOSVersion androidOsVersion in _existingAndroidVersions)
            {
                if (FirmwareVersion.IsEquals(firmware, androidOsVersion.Version))
                {
                    // Copies the parsed build component onto the matched list entry's Version,
                    // changing that shared object.
                    androidOsVersion.Version.Build = firmware.Build;
                    return androidOsVersion;
                }
            }
            return new Gingerbread();
        }

    }
}
