/*
 * Turns a version string into a FirmwareVersion with a regex. Parts that are missing or not
 * parsable become 0.
 */
using System;
using System.Text.RegularExpressions;

namespace Brirarel.Util.OSVersions
{
    public class FirmwareVersionParser
    {
        /// <summary>
        /// Each separator is ".?", meaning any one character and optional. The digit groups may be
        /// empty, so "7" yields 7, 0, 0 and "4.4.2" yields 4, 4, 2.
        /// </summary>
        private const string FirmwareVersionPattern  = @"(?<major>\d*).?(?<minor>\d*).?(?<build>\d*)";  

        public FirmwareVersion Parse(string rawFirmwareVersionString)
        {
            if (string.IsNullOrEmpty(rawFirmwareVersionString)) 
                throw new ArgumentException("Incorrect firmware version string");

            var matcher = Regex.Match(rawFirmwareVersionString, FirmwareVersionPattern);
            // A match of empty text, for example on a string starting with a letter followed by
            // nothing usable, is rejected like an empty input.
            if (string.IsNullOrEmpty(matcher.Value))
                throw new ArgumentException("Incorrect firmware version string");

            int major;
            // TryParse leaves 0 when a group is empty.
            int.TryParse(matcher.Groups["major"].Value, out major);

            int minor;
            int.TryParse(matcher.Groups["minor"].Value, out minor);

            int build;
            int.TryParse(matcher.Groups["build"].Value, out build);

            return new FirmwareVersion(major, minor, build);
        }
    }
}
