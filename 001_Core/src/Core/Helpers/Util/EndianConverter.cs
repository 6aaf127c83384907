using System;

namespace Core.Helpers.Util
{
    public static class EndianConverter
    {
        /// <summary>
        /// Most significant byte comes first, so 1 gives {0, 0, 0, 1} on any platform.
        /// </summary>
        public static byte[] ToBigEndianBytes(int originalNumberValue)
        {
            var bytes = BitConverter.GetBytes(originalNumberValue);

            if (!BitConverter.IsLittleEndian)
            {
                //If the system is BE than it already is in a BE order
                return bytes;
            }

            //Reverse the array from LE to BE
            Array.Reverse(bytes);
            return bytes;
        }
    }
}
