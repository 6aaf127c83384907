namespace Core.Helpers.Video.Hevc.NalUnitParsing
{
    /// <summary>
    /// Reads the bits of a NAL unit payload from Offset, most significant bit first, skipping the
    /// emulation prevention bytes (00 00 03).
    /// </summary>
    internal class BitStreamReader
    {
        public BitStreamReader(byte[] bytes, int offset, int count)
        {
            Bytes = bytes;
            Offset = offset;
            Count = count;
        }

        public byte[] Bytes { get; }
        public int Offset { get; }
        public int Count { get; }

        /// <summary>
        /// Position in bits from Offset.
        /// </summary>
        public int BitPosition { get; set; }

        public bool ByteAligned()
        {
            return (BitPosition & 7) == 0;
        }

        public void MoveToNextByte()
        {
            BitPosition = ((BitPosition >> 3) + 1) << 3;
        }

        public int ReadU1()
        {
            var byteIndex = BitPosition >> 3;
            if (ByteAligned())
            {
                byteIndex = VideoBitReaderStrategy.SkipEmulationPreventionByte(this, byteIndex);
            }

            var bit = (Bytes[Offset + byteIndex] >> (7 - (BitPosition & 7))) & 1;
            BitPosition++;
            return bit;
        }

        public int ReadUn(int bitsCount)
        {
            var value = 0;
            for (var i = 0; i < bitsCount; i++)
            {
                value = (value << 1) | ReadU1();
            }

            return value;
        }

        /// <summary>
        /// Unsigned Exp-Golomb code ue(v).
        /// </summary>
        public int ReadUe()
        {
            var leadingZeroBits = 0;
            while (ReadU1() == 0)
            {
                leadingZeroBits++;
            }

            return (1 << leadingZeroBits) - 1 + ReadUn(leadingZeroBits);
        }
    }
}
