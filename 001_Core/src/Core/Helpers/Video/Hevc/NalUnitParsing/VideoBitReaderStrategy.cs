/*
 * Skips emulation prevention bytes while a bit reader walks NAL unit data. When the reader is
 * byte-aligned on a 0x03 that follows two zero bytes, it moves past that byte. It then returns the
 * caller's running offset increased by one; otherwise the offset comes back unchanged.
 */
using System;

namespace Core.Helpers.Video.Hevc.NalUnitParsing
{
    internal static class VideoBitReaderStrategy
    {
        private const int PreEmulationPreventionZeroBytesLength = 2; // Size of a separator (Emulation_prevention_three_byte)
        private const byte EmulationPreventionByte = 0x03;

        public static int SkipEmulationPreventionByte(BitStreamReader bitStreamReader, int byteOffsetFromStart)
        {
            // Absolute position is the reader's start offset plus the running offset. It must be
            // at least 2, because the two preceding bytes are read; below that IsZeroBytes indexes
            // before the array and throws.
            var byteOffset = bitStreamReader.Offset + byteOffsetFromStart;
            var currentByte = bitStreamReader.Bytes[byteOffset];
            var preEmulationPreventionByteOffset = byteOffset - PreEmulationPreventionZeroBytesLength;

            //emulation_prevention_three_byte
            var isPreemulationPreventionBytes = IsZeroBytes(bitStreamReader.Bytes, preEmulationPreventionByteOffset, PreEmulationPreventionZeroBytesLength);

            // EmulationPrevention
            if (bitStreamReader.ByteAligned() && currentByte == EmulationPreventionByte && isPreemulationPreventionBytes)
            {
                // With 00 00 03 01 and the running offset on the 03, the reader moves to the 01
                // and the caller gets that offset back plus one.
                bitStreamReader.MoveToNextByte();
                return byteOffsetFromStart + 1;
            }

            return byteOffsetFromStart;
        }

        /// <summary>
        /// Returns true only when all count bytes from offset are zero. It throws on a null buffer,
        /// a non-positive count, or a range past the end.
        /// </summary>
        private static bool IsZeroBytes(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            if (count <= 0 || count + offset > buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            for (var i = offset; i < offset + count; i++)
            {
                if (buffer[i] != 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
