// Stand-in support (not an Android type): what the app's AudioTracks played, for the host and the tests.
using System;

namespace Standin
{
    public static class AudioOutput
    {
        static long total;
        static byte[] last = Array.Empty<byte>();

        /// <summary>The number of PCM bytes written to playing tracks so far.</summary>
        public static long BytesPlayed { get { lock (typeof(AudioOutput)) return total; } }

        internal static void Add(byte[] data, int offset, int size)
        {
            lock (typeof(AudioOutput))
            {
                total += size;
                last = data.AsSpan(offset, size).ToArray();
            }
        }
    }
}
