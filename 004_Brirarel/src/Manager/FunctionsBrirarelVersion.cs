/*
 * Static Version values named for archive, PTZ, HLS and push-notification support, held as public
 * mutable fields.
 */
using System;

namespace Manager
{
	public static class FunctionsBrirarelVersion
    {
        public static Version ArchiveSupport = new Version("1.6.0");
        public static Version PtzSupport = new Version("1.9.0");
        public static Version HlsSupport = new Version("1.12.0");
        public static Version PushNotificationSupport = new Version("1.13.0");
    }
}
