/*
 * Decodes G.711 µ-law through a 512-byte table built once per type, holding two bytes, low byte
 * first, per code. DecodeTo emits two bytes for each input byte.
 */
using System.IO;
using Brirarel.Sound;

namespace Common.Sound.G711U
{
    /// <summary>
    /// G.711 µ-law: each byte becomes one 16-bit little-endian PCM sample.
    /// </summary>
    public class MuLawDecodingStrategy : BaseDecodingStrategy
    {
        private const int Bias = 0x84;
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
                // ~code on an int also sets the high bits, but the masks below keep only the low
                // eight inverted bits.
                var value = ~code;
                var magnitude = (((value & 0x0F) << 3) + Bias) << ((value & 0x70) >> 4);
                // Code 0xFF inverts to all-zero low bits, so the magnitude is (0 + 0x84) << 0 =
                // 132, the sign is clear, and the sample is 132 - 132 = 0.
                var sample = (value & 0x80) != 0 ? Bias - magnitude : magnitude - Bias;
                table[code * 2] = (byte)sample;
                table[code * 2 + 1] = (byte)(sample >> 8);
            }

            return table;
        }
    }
}
