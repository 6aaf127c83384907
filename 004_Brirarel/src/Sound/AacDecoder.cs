/*
 * Wraps an Android MediaCodec AAC decoder behind a frame queue and a background thread. Callers
 * push encoded frames with EnqueueAudioFrame. Start configures the codec and starts the thread.
 * Each pass of the thread feeds at most one queued frame into a codec input slot, then takes at
 * most one output result, raising AudioFrameDecoded with a copy of the decoded bytes on that
 * thread. StopDecoder sets _terminated and stops the codec; the thread leaves its loop at its next
 * check. _bufferInfo and _outputBuffers are shared between the output steps and are only touched
 * on the decoder thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Media;
using Android.Util;
using Common.Helpers;
using Common.Util;
using Java.Nio;
using Manager;

namespace Brirarel.Sound
{
    public class AacDecoder
    {
        /// <summary>
        /// MIME type for AAC, used both to create the decoder and as the format's KeyMime.
        /// </summary>
        private const string AudioCodec = "audio/mp4a-latm";

        /// <summary>
        /// Read once, when Start builds the MediaFormat.
        /// </summary>
        private readonly AacDecoderInitInfo _decoderInitInfo;
        private readonly MediaCodec _codec;

        private MediaFormat _audioFormat;

        /// <summary>
        /// The input and output arrays are indexed by the slot numbers that the Dequeue calls
        /// return.
        /// </summary>
        private ByteBuffer[] _inputBuffers;
        private ByteBuffer[] _outputBuffers;

        private Thread _decoderThread;
        /// <summary>
        /// Volatile so the decoder thread sees the write made by StopDecoder on another thread.
        /// </summary>
        private volatile bool _terminated;

        /// <summary>
        /// Hands frames from caller threads to the decoder thread.
        /// </summary>
        private readonly DataQueue<RawFrame> _audioFramesQueue = new DataQueue<RawFrame>(1000);
        /// <summary>
        /// Filled by DequeueOutputBuffer in GetOutputBufferStatus and read by
        /// GetDecodedDataFromOutputBuffer, so it must be read before the next dequeue overwrites
        /// it.
        /// </summary>
        private readonly MediaCodec.BufferInfo _bufferInfo = new MediaCodec.BufferInfo();

        private static readonly string Tag = typeof(AacDecoder).Name;

        /// <summary>
        /// Maps a sample rate to the 4-bit sampling frequency index of an AAC AudioSpecificConfig;
        /// any rate not listed makes Start fail with ArgumentException.
        /// </summary>
        private static readonly Dictionary<int, int> FrequencyIndexes = new Dictionary<int, int>
        {
            {96000, 0},
            {88200, 1},
            {64000, 2},
            {48000, 3},
            {44100, 4},
            {32000, 5},
            {24000, 6},
            {22050, 7},
            {16000, 8},
            {12000, 9},
            {11025, 10},
            {8000, 11},
            {7350, 12}
        };
        
        /// <summary>
        /// Microseconds, as MediaCodec.DequeueInputBuffer expects; the wait is 1 ms.
        /// </summary>
        private static readonly int DequeueInputBufferTimeoutUs = 1000;
        /// <summary>
        /// Milliseconds that PutDataInInputBuffer waits for a queued frame.
        /// </summary>
        private static readonly int DequeueFrameQueueTimeoutMs = 500;

        /// <summary>
        /// Set only after the thread has started, so it stays false when Start fails; StopDecoder
        /// clears it.
        /// </summary>
        public bool Started { get; private set; }

        /// <summary>
        /// Raised on the decoder thread, not on the caller's thread.
        /// </summary>
        public event Action<byte[]> AudioFrameDecoded;

        public AacDecoder(AacDecoderInitInfo decoderInitInfo)
        {
            _decoderInitInfo = decoderInitInfo;
            _codec = MediaCodec.CreateDecoderByType(AudioCodec);
        }

        /// <summary>
        /// Failures are logged and swallowed, so a caller can only detect them through Started
        /// staying false. The codec must be configured before Start, and the buffer arrays can only
        /// be fetched once it has started.
        /// </summary>
        public void Start()
        {
            try
            {
                ConfigureCodec();
                _codec.Start();
                _inputBuffers = _codec.GetInputBuffers();
                _outputBuffers = _codec.GetOutputBuffers();

                _decoderThread = new Thread(DecoderThreadWorkFunc);
                _decoderThread.Start();
                Started = true;
            }
            catch (ArgumentException ex)
            {
                ApplicationManager.Log.LogError(ex, "C1A7B38D-1F82-43ED-AB58-D7307B7F7D0B", "Ошибка инициализации AAC декодера");
                Log.Debug(Tag, $"Exception: {ex.Message}");
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "76DE7916-A1FF-4A0C-ACD9-32A5CD28BB04", "Ошибка инициализации AAC декодера");
                Log.Debug(Tag, $"Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// The thread is not joined; it may still be inside a dequeue call when the codec stops,
        /// and any exception that call throws is logged by the loop.
        /// </summary>
        public void StopDecoder()
        {
            _terminated = true;
            _codec.Stop();
            Started = false;
        }

        /// <summary>
        /// Frames queued before Start wait in the queue until the thread runs.
        /// </summary>
        public void EnqueueAudioFrame(RawFrame audioFrame)
        {
            _audioFramesQueue.Enqueue(audioFrame);
        }

        private void ConfigureCodec()
        {
            _audioFormat = CreateAudioFormat(_decoderInitInfo);
            _codec.Configure(_audioFormat, null, null, 0);
        }

        private static MediaFormat CreateAudioFormat(AacDecoderInitInfo decoderInitInfo)
        {
            var format = new MediaFormat();
            format.SetInteger(MediaFormat.KeySampleRate, decoderInitInfo.SampleRate);
            format.SetInteger(MediaFormat.KeyChannelCount, decoderInitInfo.NumberOfChannels);
            format.SetString(MediaFormat.KeyMime, AudioCodec);
            var csd = CreateCodecSpecificData(decoderInitInfo);
            format.SetByteBuffer("csd-0", csd);
            return format;
        }

        /// <summary>
        /// Packs a two-byte AudioSpecificConfig: 5 bits of object type, 4 bits of frequency index,
        /// 4 bits of channel configuration and 3 zero bits. For AAC LC (2) at 44100 Hz (index 4) in
        /// stereo, byte 0 is 2&lt;&lt;3 | 4&gt;&gt;1 = 0x12 and byte 1 is (4&amp;1)&lt;&lt;7 |
        /// 2&lt;&lt;3 = 0x10.
        /// </summary>
        private static ByteBuffer CreateCodecSpecificData(AacDecoderInitInfo decoderInitInfo)
        {
            if (!FrequencyIndexes.TryGetValue(decoderInitInfo.SampleRate, out int frequencyIndex))
            {
                throw new ArgumentException($"Недопустимая частота дискретизации {decoderInitInfo.SampleRate}");
            }

            // Absolute Put calls leave the position at 0, so the codec reads both bytes as csd-0.
            var csd = ByteBuffer.Allocate(2);


            csd.Put(0, (sbyte) ((int) decoderInitInfo.AacProfile << 3 | frequencyIndex >> 1));
            csd.Put(1, (sbyte) ((frequencyIndex & 0x01) << 7 | decoderInitInfo.NumberOfChannels << 3));
            
            return csd;
        }

        private void DecoderThreadWorkFunc()
        {
            // An exception in one pass is logged and the loop goes on with the next pass.
            while (!_terminated)
            {
                try
                {
                    ProcessInputBuffers();
                    ProcessOutputBuffers();
                }
                catch (Exception ex)
                {
                    ApplicationManager.Log.LogError(ex, "ADF4ACAC-2728-4F94-89E0-AE119E7652C8", "Поток декодирования AAC");
                    Log.Debug(Tag, $"Exception: {ex.Message}");
                }
            }
        }

        private void ProcessInputBuffers()
        {
            // Stays -1 when dequeuing throws, so nothing is queued for that pass.
            int inputBufferIndex = -1;

            try
            {
                inputBufferIndex = _codec.DequeueInputBuffer(DequeueInputBufferTimeoutUs);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "71876624-50BC-4ECE-84C7-55C275C053CB", "Извлечение входного буффера");
                Log.Debug(Tag, $"Exception: {ex.Message}");
            }

            if (inputBufferIndex >= 0)
            {
                PutDataInInputBuffer(inputBufferIndex);
            }
        }

        /// <summary>
        /// The output buffer array is taken at start and again on OutputBuffersChanged, so a data
        /// index that arrives without that event still finds its buffer.
        /// </summary>
        private void ProcessOutputBuffers()
        {
            try
            {
                // A non-negative value is an output slot index. Negative values are MediaCodec
                // status codes, which are cast to the enum here.
                var outputBufferStatus = GetOutputBufferStatus();

                switch (outputBufferStatus)
                {
                    case MediaCodecInfoState.TryAgainLater:
                    {
                        // Brief pause before the next pass when no output is ready.
                        Thread.Sleep(5);
                        break;
                    }
                    case MediaCodecInfoState.OutputFormatChanged:
                    {
                        // The new output format is not read.
                        break;
                    }
                    case MediaCodecInfoState.OutputBuffersChanged:
                    {
                        _outputBuffers = _codec.GetOutputBuffers();
                        break;
                    }
                    default:
                    {
                        // Only reached for a real slot index, so _bufferInfo holds that slot's
                        // offset and size.
                        ProcessOutputBufferData((int) outputBufferStatus);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "15D6D0C6-0D0E-4007-829D-AEF1654AFEC2", "Извлечение выходного буффера");
            }
        }

        private void ProcessOutputBufferData(int outputBufferIndex)
        {
            var decodedData = GetDecodedDataFromOutputBuffer(outputBufferIndex);
            RaiseAudioFrameDecoded(decodedData);
        }

        /// <summary>
        /// Copies the valid range [Offset, Offset+Size) into a new array before releasing the slot,
        /// since the codec reuses released slots. For Offset 0 and Size 4096, this gives a
        /// 4096-byte array.
        /// </summary>
        private byte[] GetDecodedDataFromOutputBuffer(int outputBufferIndex)
        {
            var outputBuffer = _outputBuffers[outputBufferIndex];

            var offset = _bufferInfo.Offset;
            var size = _bufferInfo.Size;

            var decodedData = new byte[size];

            outputBuffer.Position(_bufferInfo.Offset);
            outputBuffer.Limit(offset + size);
            outputBuffer.Get(decodedData);

            // false means the output is not rendered to a surface.
            _codec.ReleaseOutputBuffer(outputBufferIndex, false);
            return decodedData;
        }

        /// <summary>
        /// Waits up to 500 ms for a frame. If none arrives, the dequeued input slot is queued back
        /// empty, so idle pauses use up no slots.
        /// </summary>
        private void PutDataInInputBuffer(int inputBufferIndex)
        {
            var audioFrame = _audioFramesQueue.Dequeue(DequeueFrameQueueTimeoutMs);
            if (audioFrame == null)
            {
                _codec.QueueInputBuffer(inputBufferIndex, 0, 0, 0, MediaCodecBufferFlags.None);
                return;
            }

            var inputBuffer = GetInputBuffer(inputBufferIndex);
            
            var audioData = audioFrame.Data;
            // Writes from position 0, which GetInputBuffer reset.
            inputBuffer.Put(audioData.Buffer, audioData.BeginOffset, audioData.Length);
            // Each frame is queued with presentation time 0.
            _codec.QueueInputBuffer(inputBufferIndex, 0, audioData.Length, 0, MediaCodecBufferFlags.None);
        }

        private ByteBuffer GetInputBuffer(int bufferIndex)
        {
            var inputBuffer = _inputBuffers[bufferIndex];
            // Clear resets the position to 0 and the limit to the capacity, discarding whatever
            // the slot held before.
            inputBuffer.Clear();
            return inputBuffer;
        }

        private MediaCodecInfoState GetOutputBufferStatus()
        {
            // A timeout of 0 returns at once, so the thread does not block on output.
            return (MediaCodecInfoState) _codec.DequeueOutputBuffer(_bufferInfo, 0);
        }

        private void RaiseAudioFrameDecoded(byte[] decodedData)
        {
            AudioFrameDecoded?.Invoke(decodedData);
        }
    }
}
