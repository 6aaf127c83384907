// Stand-in for Android.Media.MediaCodec and its codec list: a decoder that takes input buffers and reports output
// buffers and the output format as a device would, but decodes nothing (video frames "render" to nothing, audio
// frames come out as silence of one AAC frame's length).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Media
{
    public sealed class MediaCodec : Java.Lang.Object
    {
        const int BufferCount = 4;
        static readonly string[] Types = { MediaFormat.MimetypeVideoAvc, MediaFormat.MimetypeVideoHevc, MediaFormat.MimetypeAudioAac };

        readonly string mime;
        readonly Queue<int> infos = new Queue<int>();
        readonly Queue<(int Size, long Time, MediaCodecBufferFlags Flags)> decoded = new Queue<(int, long, MediaCodecBufferFlags)>();
        Java.Nio.ByteBuffer[] inputBuffers, outputBuffers;
        bool[] inputFree, outputFree;
        MediaFormat format;
        Android.Views.Surface surface;
        bool started, released, formatReported;

        MediaCodec(string mime) { this.mime = mime; }

        public static MediaCodec CreateDecoderByType(string type) =>
            Array.IndexOf(Types, type) >= 0 ? new MediaCodec(type) : throw new Java.IO.IOException("No decoder for " + type);

        bool IsVideo => mime.StartsWith("video/");

        public void Configure(MediaFormat format, Android.Views.Surface surface, MediaCrypto crypto, MediaCodecConfigFlags flags)
        {
            lock (this)
            {
                if (released || started) throw new Java.Lang.IllegalStateException();
                this.format = new MediaFormat(format);
                this.surface = surface;
                int inputSize = format.ContainsKey(MediaFormat.KeyMaxInputSize) ? format.GetInteger(MediaFormat.KeyMaxInputSize)
                    : IsVideo ? Math.Max(65536, format.GetInteger(MediaFormat.KeyWidth) * format.GetInteger(MediaFormat.KeyHeight) * 3 / 2) : 65536;
                inputBuffers = Buffers(inputSize);
                outputBuffers = Buffers(IsVideo ? 0 : 2048 * Channels * 2);
            }
        }

        public void Start()
        {
            lock (this)
            {
                if (format == null || released) throw new Java.Lang.IllegalStateException();
                inputFree = Free();
                outputFree = Free();
                infos.Clear();
                decoded.Clear();
                formatReported = false;
                started = true;
            }
        }

        /// <summary>
        /// The configuration is kept, so Start may follow directly, while Android returns a stopped
        /// codec to the uninitialized state, so Configure is needed again.
        /// </summary>
        public void Stop() { lock (this) { started = false; Monitor.PulseAll(this); } }

        public void Release() { lock (this) { started = false; released = true; Monitor.PulseAll(this); } }

        public Java.Nio.ByteBuffer[] GetInputBuffers() { lock (this) { Check(); return inputBuffers; } }

        public Java.Nio.ByteBuffer[] GetOutputBuffers() { lock (this) { Check(); return outputBuffers; } }

        public Java.Nio.ByteBuffer GetInputBuffer(int index)
        {
            lock (this)
            {
                Check();
                return inputFree[index] ? null : (Java.Nio.ByteBuffer)inputBuffers[index].Clear();
            }
        }

        public int DequeueInputBuffer(long timeoutUs)
        {
            lock (this)
            {
                var deadline = Deadline(timeoutUs);
                while (true)
                {
                    Check();
                    int index = Array.IndexOf(inputFree, true);
                    if (index >= 0) { inputFree[index] = false; return index; }
                    if (!Wait(deadline)) return (int)MediaCodecInfoState.TryAgainLater;
                }
            }
        }

        public void QueueInputBuffer(int index, int offset, int size, long presentationTimeUs, MediaCodecBufferFlags flags)
        {
            lock (this)
            {
                Check();
                if (inputFree[index]) throw new Java.Lang.IllegalStateException("Buffer " + index + " was not dequeued");
                inputFree[index] = true;
                // An input with data keeps only its key-frame flag, so end of stream is reported
                // only after an empty input; Android passes the end-of-stream flag on to the
                // output in both cases.
                if (size > 0 && (flags & MediaCodecBufferFlags.CodecConfig) == 0)
                {
                    if (!formatReported)
                    {
                        formatReported = true;
                        infos.Enqueue((int)MediaCodecInfoState.OutputFormatChanged);
                        infos.Enqueue((int)MediaCodecInfoState.OutputBuffersChanged);
                    }
                    // Each input with data gives one output at once, in input order, while a real
                    // decoder may delay output or reorder frames by presentation time.
                    decoded.Enqueue((IsVideo ? Width * Height * 3 / 2 : 1024 * Channels * 2, presentationTimeUs, flags & MediaCodecBufferFlags.KeyFrame));
                }
                else if ((flags & MediaCodecBufferFlags.EndOfStream) != 0)
                    decoded.Enqueue((0, presentationTimeUs, MediaCodecBufferFlags.EndOfStream));
                Monitor.PulseAll(this);
            }
        }

        public int DequeueOutputBuffer(BufferInfo info, long timeoutUs)
        {
            lock (this)
            {
                var deadline = Deadline(timeoutUs);
                while (true)
                {
                    Check();
                    if (infos.Count > 0) return infos.Dequeue();
                    int index = Array.IndexOf(outputFree, true);
                    if (decoded.Count > 0 && index >= 0)
                    {
                        var d = decoded.Dequeue();
                        outputFree[index] = false;
                        if (!IsVideo) outputBuffers[index].Clear();
                        info.Set(0, d.Size, d.Time, d.Flags);
                        return index;
                    }
                    if (!Wait(deadline)) return (int)MediaCodecInfoState.TryAgainLater;
                }
            }
        }

        public void ReleaseOutputBuffer(int index, bool render)
        {
            lock (this)
            {
                Check();
                if (outputFree[index]) throw new Java.Lang.IllegalStateException("Buffer " + index + " was not dequeued");
                outputFree[index] = true;
                if (render && surface != null) { surface.FrameWidth = Width; surface.FrameHeight = Height; surface.FramesRendered++; }
                Monitor.PulseAll(this);
            }
        }

        int Width => format.GetInteger(MediaFormat.KeyWidth);
        int Height => format.GetInteger(MediaFormat.KeyHeight);
        int Channels => format.ContainsKey(MediaFormat.KeyChannelCount) ? format.GetInteger(MediaFormat.KeyChannelCount) : 2;

        void Check()
        {
            if (!started) throw new Java.Lang.IllegalStateException();
        }

        static Java.Nio.ByteBuffer[] Buffers(int size)
        {
            var buffers = new Java.Nio.ByteBuffer[BufferCount];
            for (int i = 0; i < buffers.Length; i++) buffers[i] = Java.Nio.ByteBuffer.Allocate(size);
            return buffers;
        }

        static bool[] Free()
        {
            var free = new bool[BufferCount];
            Array.Fill(free, true);
            return free;
        }

        static DateTime Deadline(long timeoutUs) => timeoutUs < 0 ? DateTime.MaxValue : DateTime.UtcNow.AddTicks(timeoutUs * 10);

        bool Wait(DateTime deadline)
        {
            var left = deadline == DateTime.MaxValue ? Timeout.InfiniteTimeSpan : deadline - DateTime.UtcNow;
            if (left != Timeout.InfiniteTimeSpan && left <= TimeSpan.Zero) return false;
            Monitor.Wait(this, left);
            return true;
        }

        public sealed class BufferInfo : Java.Lang.Object
        {
            public MediaCodecBufferFlags Flags { get; private set; }
            public int Offset { get; private set; }
            public long PresentationTimeUs { get; private set; }
            public int Size { get; private set; }

            public void Set(int newOffset, int newSize, long newTimeUs, MediaCodecBufferFlags newFlags)
            {
                Offset = newOffset; Size = newSize; PresentationTimeUs = newTimeUs; Flags = newFlags;
            }
        }
    }

    public sealed class MediaCodecList : Java.Lang.Object
    {
        /// <summary>
        /// Only these three decoders exist here; Android lists the device's own codecs, encoders
        /// included.
        /// </summary>
        static readonly MediaCodecInfo[] Codecs =
        {
            new MediaCodecInfo("standin.avc.decoder", MediaFormat.MimetypeVideoAvc),
            new MediaCodecInfo("standin.hevc.decoder", MediaFormat.MimetypeVideoHevc),
            new MediaCodecInfo("standin.aac.decoder", MediaFormat.MimetypeAudioAac),
        };

        public static int CodecCount => Codecs.Length;
        public static MediaCodecInfo GetCodecInfoAt(int index) => Codecs[index];
    }

    public sealed class MediaCodecInfo : Java.Lang.Object
    {
        readonly string type;
        internal MediaCodecInfo(string name, string type) { Name = name; this.type = type; }

        public string Name { get; }
        public bool IsEncoder => false;
        public string[] GetSupportedTypes() => new[] { type };
    }

    public sealed class MediaCrypto : Java.Lang.Object
    {
        MediaCrypto() { }
    }

    public enum MediaCodecInfoState { TryAgainLater = -1, OutputFormatChanged = -2, OutputBuffersChanged = -3 }

    [Flags]
    public enum MediaCodecBufferFlags { None = 0, KeyFrame = 1, CodecConfig = 2, EndOfStream = 4, PartialFrame = 8 }

    [Flags]
    public enum MediaCodecConfigFlags { None = 0, Encode = 1 }

    public enum MediaCodecProfileType { Aacobjectmain = 1, Aacobjectlc = 2, Aacobjectssr = 3, Aacobjectltp = 4, Aacobjecthe = 5 }
}
