/*
 * Wraps a window over a byte array without copying it, so several chunks can view the same buffer.
 * GetDataBytesCopy copies the window out, and IsByteDataChankEqals compares only the windowed
 * bytes of two chunks.
 */
using System;

namespace Common.Util
{
    /// <summary>
    /// A slice of a byte array: Length bytes of Buffer from BeginOffset. The array is shared, not copied.
    /// </summary>
    public class ByteDataChunk
    {
        /// <summary>
        /// Uses a zero-length array so Buffer is never null for an empty chunk.
        /// </summary>
        public ByteDataChunk() : this(new byte[0])
        {
        }

        public ByteDataChunk(byte[] buffer) : this(buffer, 0, buffer.Length)
        {
        }

        /// <summary>
        /// Offset and length are stored as given; they are not checked against the array.
        /// </summary>
        public ByteDataChunk(byte[] buffer, int beginOffset, int length)
        {
            Buffer = buffer;
            BeginOffset = beginOffset;
            Length = length;
        }

        public byte[] Buffer { get; }
        public int BeginOffset { get; }
        public int Length { get; }

        public byte[] GetDataBytesCopy()
        {
            var copy = new byte[Length];
            // Copies only the window, e.g. offset 4 and length 3 give a new 3-byte array.
            System.Buffer.BlockCopy(Buffer, BeginOffset, copy, 0, Length);
            return copy;
        }

        public static bool IsByteDataChankEqals(ByteDataChunk first, ByteDataChunk second)
        {
            // Equal lengths are checked first; the spans then compare content alone, so bytes 2..4
            // of one array can equal bytes 0..2 of another.
            return first.Length == second.Length
                   && first.Buffer.AsSpan(first.BeginOffset, first.Length).SequenceEqual(second.Buffer.AsSpan(second.BeginOffset, second.Length));
        }
    }
}
