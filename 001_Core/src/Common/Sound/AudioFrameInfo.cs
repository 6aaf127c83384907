/*
 * Derives an audio part's codec, channel count, sample rate and sample size from a RawFrame. A
 * binary header in CodecInitData wins when it is long enough; otherwise the content type is
 * tokenised and matched against AudioFormat names, with fixed defaults filling the rest. Tags from
 * the header go through GetFormatByTag, and IsSameFormat compares two results on all four
 * properties.
 */
using System;
using System.Buffers.Binary;
using System.Linq;
using Common.Helpers;
using Common.Util;

namespace Common.Sound
{
    /// <summary>
    /// The format of an audio part. A CodecInitData of at least 16 bytes is read as a WAVEFORMATEX
    /// (format tag, channels, samples per second, ..., bits per sample). Without it the codec is the
    /// AudioFormat named in the content type ("audio, g711u"), as mono 8000 Hz.
    /// </summary>
    public class AudioFrameInfo
    {
        /// <summary>
        /// Sixteen bytes reach the end of the bits-per-sample field at offset 14; anything after it
        /// is not read.
        /// </summary>
        private const int WaveFormatSize = 16;
        private const int DefaultSamplesPerSec = 8000;

        public AudioFrameInfo(RawFrame audioFrame)
        {
            var waveFormat = audioFrame.CodecInitData;
            if (waveFormat != null && waveFormat.Length >= WaveFormatSize)
            {
                // The span starts at BeginOffset, so the offsets 2, 4 and 14 below are relative to
                // the chunk, not to the shared array.
                var data = new ReadOnlySpan<byte>(waveFormat.Buffer, waveFormat.BeginOffset, waveFormat.Length);
                AudioFormat = GetFormatByTag(BinaryPrimitives.ReadUInt16LittleEndian(data));
                Channels = BinaryPrimitives.ReadUInt16LittleEndian(data.Slice(2));
                // The 32-bit unsigned rate is cast to int; typical rates such as 8000 or 44100 fit
                // easily.
                SamplesPerSec = (int)BinaryPrimitives.ReadUInt32LittleEndian(data.Slice(4));
                BitsPerSample = BinaryPrimitives.ReadUInt16LittleEndian(data.Slice(14));
                return;
            }

            // "audio, g711u" becomes ["audio", "g711u"]; trimming lets tokens match after the
            // space that follows each comma.
            var contentTypeTokens = audioFrame.ContentType.Split(',').Select(token => token.Trim()).ToList();
            // Takes the first enum member, in GetValues order, whose name equals any token
            // ignoring case; with no match FirstOrDefault yields the enum's default value.
            AudioFormat = Enum.GetValues(typeof(AudioFormat)).Cast<AudioFormat>()
                .FirstOrDefault(format => contentTypeTokens.Contains(format.ToString(), StringComparer.OrdinalIgnoreCase));
            Channels = 1;
            SamplesPerSec = DefaultSamplesPerSec;
            // With no header the sample size follows the codec: 4 bits for G726, 8 for either
            // G711, 16 for everything else.
            BitsPerSample = AudioFormat == AudioFormat.G726 ? 4 : AudioFormat == AudioFormat.G711A || AudioFormat == AudioFormat.G711U ? 8 : 16;
        }

        public AudioFormat AudioFormat { get; }
        public int Channels { get; }
        public int SamplesPerSec { get; }
        public int BitsPerSample { get; }

        public bool IsSameFormat(AudioFrameInfo other)
        {
            // A null argument counts as a different format rather than throwing.
            return other != null && other.AudioFormat == AudioFormat && other.Channels == Channels
                   && other.SamplesPerSec == SamplesPerSec && other.BitsPerSample == BitsPerSample;
        }

        private static AudioFormat GetFormatByTag(int formatTag)
        {
            // Several tags share one format (two for G726, three for AAC); any tag not listed
            // gives Unknown.
            switch (formatTag)
            {
                case 0x0001: return AudioFormat.PCM;
                case 0x0002: return AudioFormat.MSADPCM;
                case 0x0006: return AudioFormat.G711A;
                case 0x0007: return AudioFormat.G711U;
                case 0x0011: return AudioFormat.IMA;
                case 0x0045:
                case 0x0064: return AudioFormat.G726;
                case 0x00FF:
                case 0x1600:
                case 0x1610: return AudioFormat.AAC;
                default: return AudioFormat.Unknown;
            }
        }
    }
}
