/*
 * Defines the decode step for one audio packet. Subclasses write output into a stream, and Decode
 * returns the bytes written.
 */
using System;
using System.IO;

namespace Brirarel.Sound
{
    /// <summary>
    /// Turns one encoded audio packet into 16-bit PCM.
    /// </summary>
    public abstract class BaseDecodingStrategy : IDisposable
    {
        public byte[] Decode(byte[] data)
        {
            // A fresh stream per call, so one packet's output never carries into the next.
            using (var outputStream = new MemoryStream())
            {
                DecodeTo(data, outputStream);
                return outputStream.ToArray();
            }
        }

        protected abstract void DecodeTo(byte[] data, Stream outputStream);

        public virtual void Dispose()
        {
        }
    }
}
