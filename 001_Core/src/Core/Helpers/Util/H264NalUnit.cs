using System;
using Common.Helpers;
using Common.Util;

namespace Core.Helpers.Util
{
    public class H264NalUnit
    {
        public readonly DateTime TimeStamp;

        private readonly NalUnitType _type;
        private readonly ByteDataChunk _byteDataChank;
        public virtual bool IsNull { get { return false; } }


        public Guid ReceiverId { get; set; }

        public H264NalUnit(NalUnitType type, ByteDataChunk dataChank, DateTime timeStamp)
        {
            // Null data is rejected, so DataChank is never null; the null object uses an empty
            // chunk instead.
            if (dataChank == null)
            {
                throw new ArgumentNullException("H264NalUnit.Data");
            }

            TimeStamp = timeStamp;
            _type = type;
            _byteDataChank = dataChank;
        }


        public NalUnitType Type { get { return _type; } }
        /// <summary>
        /// Nal unit data with stamp marker
        /// </summary>
        public ByteDataChunk DataChank { get { return _byteDataChank; } }
    }

    public class NullH264NalUnit : H264NalUnit
    {
        public NullH264NalUnit()
            : base(NalUnitType.Empty, new ByteDataChunk(), DateTime.MinValue)
        {

        }

        public override bool IsNull { get { return true; } }
    }
}
