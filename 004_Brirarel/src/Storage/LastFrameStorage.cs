/*
 * Keeps the most recent frame bytes per channel and per Greed value in memory, and persists the
 * whole map through SerializationUtil to frames.bin. LoadFrames replaces the map with what is on
 * disk, or with an empty map if nothing could be read. AddFrame overwrites or inserts a frame, and
 * SaveFrames writes the map back.
 */
using System;
using System.Collections.Generic;

namespace Brirarel.Storage
{
    public class LastFrameStorage
    {
        private Dictionary<Guid, MultipictureFrameWrapper> _lastFrames;

        public Dictionary<Guid, MultipictureFrameWrapper> LastFrames => _lastFrames ?? (_lastFrames = new Dictionary<Guid, MultipictureFrameWrapper>());

        public void LoadFrames()
        {
            _lastFrames = SerializationUtil.ReadLastFrames();
        }

        public void SaveFrames()
        {
            SerializationUtil.Save(LastFrames);
        }

        public void AddFrame(Guid channel, Manager.Greed greedType, byte[] frame)
        {
            // Reads the field rather than LastFrames, so LoadFrames or a read of LastFrames must
            // come first to create the dictionary.
            if (_lastFrames.ContainsKey(channel))
            {
                var wrapper = _lastFrames[channel];
                if (wrapper.LastFrames.ContainsKey(greedType))
                {
                    wrapper.LastFrames[greedType] = frame;
                    return;
                }
                wrapper.AddFrame(greedType, frame);
                return;
            }
            var newWrapper = new MultipictureFrameWrapper();
            newWrapper.AddFrame(greedType, frame);
            _lastFrames.Add(channel, newWrapper);
        }

        public MultipictureFrameWrapper GetFrameForChannel(Guid channel)
        {
            // Gives null for a channel that has no stored frames.
            _lastFrames.TryGetValue(channel, out var outValue);
            return outValue;
        }
    }
}
