/*
 * Decoded packets are put and taken by separate threads, all under the queue's lock; each put
 * pulses any waiting taker. A taker waits at most once per call and then rechecks, so a call can
 * return false after up to WaitTimeoutMs. The byte count follows the queued data so that, after
 * the queue runs dry, packets are held back until the minimum is buffered again.
 */
using System.Collections.Generic;
using System.Threading;
using Common.Helpers;

namespace Brirarel.Sound
{
    /// <summary>
    /// Holds the decoded sound packets until the player takes them. After running empty it gives nothing
    /// until minBufferedMs of sound is held again (0: at once); a taker waits up to WaitTimeoutMs.
    /// </summary>
    public class SoundPacketAccumulator
    {
        private const int WaitTimeoutMs = 100;

        private readonly Queue<RawFrame> _packets = new Queue<RawFrame>();
        private readonly double _minBufferedBytes;
        private int _bufferedBytes;
        private bool _isBuffering = true;

        public SoundPacketAccumulator(int samplesPerSec, int bitsPerSample, int minBufferedMs)
        {
            // For 44100 samples per second, 16 bits and 100 ms: 44100 * 16 / 8000.0 * 100 = 8820
            // bytes.
            _minBufferedBytes = samplesPerSec * bitsPerSample / 8000.0 * minBufferedMs;
        }

        public void PutAudioFrame(RawFrame audioFrame)
        {
            lock (_packets)
            {
                _packets.Enqueue(audioFrame);
                _bufferedBytes += audioFrame.Data.Length;
                Monitor.PulseAll(_packets);
            }
        }

        public bool TryGetSoundPacket(out RawFrame soundPacket)
        {
            lock (_packets)
            {
                if (_packets.Count == 0 || _isBuffering && _bufferedBytes < _minBufferedBytes)
                {
                    Monitor.Wait(_packets, WaitTimeoutMs);
                }

                // Buffering clears once the minimum is reached and then stays off until the queue
                // is empty, so the queue drains fully before holding back again.
                _isBuffering = _packets.Count == 0 || _isBuffering && _bufferedBytes < _minBufferedBytes;
                soundPacket = _isBuffering ? null : _packets.Dequeue();
                if (soundPacket != null)
                {
                    _bufferedBytes -= soundPacket.Data.Length;
                }

                return soundPacket != null;
            }
        }
    }
}
