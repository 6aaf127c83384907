/*
 * Byte-level helpers over ByteDataChunk windows. SplitDataOnNalUnits scans for start codes and
 * reports each unit through the callback as buffer, offset and length into the original array,
 * without copying. ConcatByteDataChunks joins two windows into a fresh array.
 */
using System;

namespace Common.Util
{
    public static class DataHelper
    {
        /// <summary>
        /// Splits an Annex-B byte stream on its start codes (00 00 01 or 00 00 00 01). Each unit is passed
        /// with its start code; bytes before the first start code are skipped.
        /// </summary>
        public static void SplitDataOnNalUnits(Action<byte[], int, int> nalUnitFound, ByteDataChunk data)
        {
            var buffer = data.Buffer;
            var end = data.BeginOffset + data.Length;
            // -1 means no start code has been seen yet, so no unit is open.
            var unitStart = -1;
            for (var i = data.BeginOffset; i + 2 < end; i++)
            {
                if (buffer[i] != 0 || buffer[i + 1] != 0 || buffer[i + 2] != 1)
                {
                    continue;
                }

                // A zero before 00 00 01 marks a four-byte start code; it joins the new unit
                // rather than the previous one's tail, if still inside the window.
                var startCodeBegin = i > data.BeginOffset && buffer[i - 1] == 0 ? i - 1 : i;
                if (unitStart >= 0)
                {
                    // Example: for 00 00 00 01 67 AA 00 00 01 68, the second match at index 6
                    // closes the unit at offset 0 with length 6.
                    nalUnitFound(buffer, unitStart, startCodeBegin - unitStart);
                }

                unitStart = startCodeBegin;
                // Together with the loop's i++ this skips the three matched bytes.
                i += 2;
            }

            // The final unit runs to the window's end, e.g. offset 6 and length 4 above; a window
            // with no start code yields no call.
            if (unitStart >= 0)
            {
                nalUnitFound(buffer, unitStart, end - unitStart);
            }
        }

        public static ByteDataChunk ConcatByteDataChunks(ByteDataChunk first, ByteDataChunk second)
        {
            var result = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first.Buffer, first.BeginOffset, result, 0, first.Length);
            Buffer.BlockCopy(second.Buffer, second.BeginOffset, result, first.Length, second.Length);
            return new ByteDataChunk(result);
        }
    }
}
