/*
 * Holds one device id in a static field shared by the whole process.
 */
using System;

namespace Brirarel.Util
{
    public class UserSessionHelper
    {
        public static Guid DeviceId;

        public UserSessionHelper()
        {
        }
    }
}
