/*
 * Byte order choice. LittleEndian is zero and so is the default value.
 */
namespace Common.Util
{
    public enum GBitOrder
    {
        LittleEndian,
        BigEndian
    }
}
