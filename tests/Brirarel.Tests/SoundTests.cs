using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Brirarel.Sound;
using Common.Sound;
using Common.Sound.G711A;
using Common.Sound.G711U;
using Manager;
using Standin;
using Xunit;

namespace Brirarel.Tests
{
    public class SoundTests : IDisposable
    {
        public SoundTests() => Phone.Start();

        public void Dispose() => Phone.CloseAll();

        static long PlayedDuring(int ms)
        {
            var before = AudioOutput.BytesPlayed;
            Looper.RunFor(ms);
            return AudioOutput.BytesPlayed - before;
        }

        /// <summary>The app's player's playback thread (null before the first play).</summary>
        static Thread PlayerThread()
        {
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
            Assert.True(PlayedDuring(1500) > 8000);

            Driver.Tap("realtime_toolbar_sound");
            Assert.True(FullscreenTests.WaitFor(() => !FullscreenTests.LastStreamRequest(server, "Entrance").Contains("sound=on")));
            Looper.RunFor(300);
            Assert.Equal(0, PlayedDuring(1000));

            Driver.Tap("realtime_toolbar_sound");
            Assert.True(FullscreenTests.WaitFor(() => FullscreenTests.LastStreamRequest(server, "Entrance").Contains("&sound=on")));
            Assert.True(PlayedDuring(1500) > 8000);

            var thread = PlayerThread();
            Driver.Back();
            Assert.True(FullscreenTests.WaitFor(() => !thread.IsAlive && !PlayerThread().IsAlive));
        }

        [Fact]
        public void G711CodesDecodeToTheirPcmValues()
        {
            static short[] Pcm(byte[] bytes)
            {
                var samples = new short[bytes.Length / 2];
                Buffer.BlockCopy(bytes, 0, samples, 0, bytes.Length);
                return samples;
            }

            Assert.Equal(new short[] { -32124, 32124, 0, 8, 0 }, Pcm(new MuLawDecodingStrategy().Decode(new byte[] { 0x00, 0x80, 0xFF, 0xFE, 0x7F })));
            Assert.Equal(new short[] { 8, -8, 32256, -32256 }, Pcm(new ALawDecodingStrategy().Decode(new byte[] { 0xD5, 0x55, 0xAA, 0x2A })));
        }
    }
}
