/*
 * Serializable holder of one channel's last frames, one byte array per Greed value; it is the
 * value type of the per-channel map that LastFrameStorage writes with BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using Manager;

namespace Brirarel.Storage
{
    [Serializable]
    public class MultipictureFrameWrapper
    {
        private Dictionary<Greed, byte[]> _lastFrames;

        public MultipictureFrameWrapper()
        {
            _lastFrames = new Dictionary<Greed, byte[]>();
        }

        public Dictionary<Greed, byte[]> LastFrames => _lastFrames ?? (_lastFrames = new Dictionary<Greed, byte[]>());

        /// <summary>
        /// Adding a frame for a Greed that already has one replaces it, so each key holds only the
        /// newest frame.
        /// </summary>
        public void AddFrame(Greed greedType, byte[] frame)
        {
            if (_lastFrames.ContainsKey(greedType))
            {
                _lastFrames[greedType] = frame;
                return;
            }
            _lastFrames.Add(greedType, frame);
        }

        public byte[] GetFrameForGreed(Greed greedType)
        {
            // Gives null for a Greed with no stored frame.
            _lastFrames.TryGetValue(greedType, out var outValue);
            return outValue;
        }
    }
}
