/*
 * Decodes G.711 A-law through a 512-byte table built once per type, holding two bytes, low byte
 * first, for each of the 256 codes. DecodeTo writes two output bytes per input byte.
 */
using System.IO;
using Brirarel.Sound;

namespace Common.Sound.G711A
{
    /// <summary>
    /// G.711 A-law: each byte becomes one 16-bit little-endian PCM sample.
    /// </summary>
    public class ALawDecodingStrategy : BaseDecodingStrategy
    {
        private static readonly byte[] PcmTable = CreatePcmTable();

        protected override void DecodeTo(byte[] data, Stream outputStream)
        {
            foreach (var code in data)
            {
                outputStream.Write(PcmTable, code * 2, 2);
            }
        }

        private static byte[] CreatePcmTable()
        {
            var table = new byte[512];
            for (var code = 0; code < 256; code++)
            {
                // After the XOR with 0x55, bit 7 is the sign, bits 4 to 6 the segment and bits 0
                // to 3 the step within it.
                var value = code ^ 0x55;
                var magnitude = (value & 0x0F) << 4;
                var segment = (value & 0x70) >> 4;
                // Code 0x55 gives value 0, magnitude 8 and sign clear, so the sample is -8. Code
                // 0xA5 gives value 0xF0, segment 7, (0 + 0x108) << 6 = 16896, positive.
                magnitude = segment == 0 ? magnitude + 8 : (magnitude + 0x108) << (segment - 1);
                var sample = (value & 0x80) != 0 ? magnitude : -magnitude;
                table[code * 2] = (byte)sample;
                table[code * 2 + 1] = (byte)(sample >> 8);
            }

            return table;
        }
    }
}
