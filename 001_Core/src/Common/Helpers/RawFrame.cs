using System;
using Common.Util;

namespace Common.Helpers
{
    /// <summary>
    /// One part of a server stream: its body, the optional CodecInitData header, the lower-cased
    /// content type and the times it was captured and received.
    /// </summary>
    public class RawFrame
    {
        public RawFrame(ByteDataChunk data, string contentType, DateTime timeStamp, DateTime receivedTime)
            : this(data, null, contentType, timeStamp, receivedTime)
        {
        }

        public RawFrame(ByteDataChunk data, ByteDataChunk codecInitData, string contentType, DateTime timeStamp, DateTime receivedTime)
        {
            Data = data;
            CodecInitData = codecInitData;
            ContentType = contentType;
            TimeStamp = timeStamp;
            ReceivedTime = receivedTime;
        }

        public ByteDataChunk Data { get; }
        public ByteDataChunk CodecInitData { get; }
        public string ContentType { get; }
        public DateTime TimeStamp { get; }
        public DateTime ReceivedTime { get; }
        public Guid CameraId { get; set; }
        public Guid ReceiverId { get; set; }
    }
}
