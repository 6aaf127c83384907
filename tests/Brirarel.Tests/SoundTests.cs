/*
 * Checks audio playback and decoding: a fullscreen camera with sound, counted through the bytes
 * AudioOutput played; the AAC decoding strategy after a pause and with input it gives no output
 * for; and G.711 mu-law and A-law code values. The fullscreen test reuses FullscreenTests to
 * connect, open a camera and read its last stream request. It reads the player's thread by
 * reflection to see it end after the screen is left.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Brirarel.Sound;
using Common.Helpers;
using Common.Sound;
using Common.Sound.G711A;
using Common.Sound.G711U;
using Common.Util;
using Manager;
using Standin;
using Xunit;

namespace Brirarel.Tests
{
    public class SoundTests : IDisposable
    {
        public SoundTests() => Phone.Start();

        public void Dispose() => Phone.CloseAll();

        /// <summary>
        /// Bytes the audio output took while the looper ran for ms; 0 means nothing played.
        /// </summary>
        static long PlayedDuring(int ms)
        {
            var before = AudioOutput.BytesPlayed;
            Looper.RunFor(ms);
            return AudioOutput.BytesPlayed - before;
        }

        /// <summary>The app's player's playback thread (null before the first play).</summary>
        static Thread PlayerThread()
        {
            // Reads the private _player field of the application's AudioPlayerKeeper and that
            // player's _audioPlayerThread; renaming either field breaks this helper.
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            var player = typeof(AudioPlayerKeeper).GetField("_player", Private).GetValue(ApplicationManager.AudioPlayerKeeper);
            return (Thread)typeof(AndroidAudioPlayer).GetField("_audioPlayerThread", Private).GetValue(player);
        }

        [Fact]
        public async Task CameraWithSoundPlaysPcmAndTheToggleStopsAndRestartsItAndLeavingStopsIt()
        {
            var server = await FullscreenTests.ConnectAsync();
            FullscreenTests.Open(server, "Entrance", 500);

            Assert.True(FullscreenTests.WaitFor(() => FullscreenTests.LastStreamRequest(server, "Entrance").Contains("&sound=on&soundformat=g711u")));
            // More than 8000 bytes in 1.5 s shows that sound is flowing.
            Assert.True(PlayedDuring(1500) > 8000);

            Driver.Tap("realtime_toolbar_sound");
            // After the first tap the stream is requested without sound=on, and after a further
            // 300 ms nothing plays for a whole second.
            Assert.True(FullscreenTests.WaitFor(() => !FullscreenTests.LastStreamRequest(server, "Entrance").Contains("sound=on")));
            Looper.RunFor(300);
            Assert.Equal(0, PlayedDuring(1000));

            Driver.Tap("realtime_toolbar_sound");
            Assert.True(FullscreenTests.WaitFor(() => FullscreenTests.LastStreamRequest(server, "Entrance").Contains("&sound=on")));
            Assert.True(PlayedDuring(1500) > 8000);

            // The thread is kept before leaving, so the check sees both the old thread and the
            // keeper's current one end.
            var thread = PlayerThread();
            Driver.Back();
            Assert.True(FullscreenTests.WaitFor(() => !thread.IsAlive && !PlayerThread().IsAlive));
        }

        static RawFrame AacFrame(ByteDataChunk codecInitData = null) =>
            new RawFrame(new ByteDataChunk(new byte[] { 0x21, 0x10, 0x05, 0x00 }), codecInitData, "audio, aac", DateTime.Now, DateTime.Now);

        /// <summary>Decodes on another thread; null if the call has not returned within 5 s.</summary>
        static byte[] DecodeWithin5s(AacDecodingStrategy strategy)
        {
            // Decoding on a pool thread lets a hanging decoder fail the test through the 5 s limit
            // instead of blocking the run.
            var decode = Task.Run(() => strategy.Decode(AacFrame().Data.GetDataBytesCopy()));
            return decode.Wait(5000) ? decode.Result : null;
        }

        [Fact]
        public void AacDecodingWorksAfterAPauseInTheStream()
        {
            using var strategy = new AacDecodingStrategy(new AudioFrameInfo(AacFrame()));

            // Three seconds pass between creating the strategy and the first decode.
            Thread.Sleep(3000);

            // Any of the three calls giving output passes; a null from a timeout throws on Length
            // and fails the test.
            Assert.True(DecodeWithin5s(strategy).Length + DecodeWithin5s(strategy).Length + DecodeWithin5s(strategy).Length > 0);
        }

        [Fact]
        public void AacDecodingReturnsWhenTheDecoderGivesNoOutput()
        {
            // WAVEFORMATEX of AAC, mono, at 37800 Hz, a rate the decoder is not configured for: it gives no output.
            var waveFormat = new byte[] { 0xFF, 0x00, 0x01, 0x00, 0xA8, 0x93, 0x00, 0x00, 0, 0, 0, 0, 0, 0, 0x10, 0x00 };
            using var strategy = new AacDecodingStrategy(new AudioFrameInfo(AacFrame(new ByteDataChunk(waveFormat))));

            // An empty array, not null, shows that the call returned within the limit.
            Assert.Equal(Array.Empty<byte>(), DecodeWithin5s(strategy));
        }

        [Fact]
        public void G711CodesDecodeToTheirPcmValues()
        {
            static short[] Pcm(byte[] bytes)
            {
                // Reinterprets the decoded bytes as 16-bit samples in the machine's byte order,
                // two bytes per sample.
                var samples = new short[bytes.Length / 2];
                Buffer.BlockCopy(bytes, 0, samples, 0, bytes.Length);
                return samples;
            }

            Assert.Equal(new short[] { -32124, 32124, 0, 8, 0 }, Pcm(new MuLawDecodingStrategy().Decode(new byte[] { 0x00, 0x80, 0xFF, 0xFE, 0x7F })));
            Assert.Equal(new short[] { 8, -8, 32256, -32256 }, Pcm(new ALawDecodingStrategy().Decode(new byte[] { 0xD5, 0x55, 0xAA, 0x2A })));
        }
    }
}
