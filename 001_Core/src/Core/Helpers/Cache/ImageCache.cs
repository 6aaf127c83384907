/*
 * Two-level image cache in which every read and write goes to the RAM cache; the disk cache is
 * touched only by Synchronize, which either reloads RAM from disk or overwrites disk with what RAM
 * holds.
 */
using System.Collections.Generic;

namespace Core.Helpers.Cache
{
    public class ImageCache<TImage> : IImageCache<TImage>
    {
        private readonly ICache<string, IImageWrapper<TImage>> _ramCache;
        private readonly ICache<string, IImageWrapper<TImage>> _diskCache;

        public ImageCache(ICache<string, IImageWrapper<TImage>> ramCache, ICache<string, IImageWrapper<TImage>> diskCache)
        {
            _ramCache = ramCache;
            _diskCache = diskCache;
        }

        public void Put(string key, IImageWrapper<TImage> imageWrapper)
        {
            // Nothing is written to disk until Synchronize runs with UpdateDiskData.
            _ramCache.Put(key, imageWrapper);
        }

        public void Put(IDictionary<string, IImageWrapper<TImage>> objects)
        {
            _ramCache.Put(objects);
        }

        public IImageWrapper<TImage> Get(string key)
        {
            return _ramCache.Get(key);
        }

        public void Remove(string key)
        {
            _ramCache.Remove(key);
        }

        public void RemoveAll()
        {
            _ramCache.RemoveAll();
        }

        public IDictionary<string, IImageWrapper<TImage>> GetAll()
        {
            return _ramCache.GetAll();
        }

        public void Synchronize(DualRamDiskCacheSynchronizationStrategy dualCacheSynchronizeStrategy)
        {
            // A strategy value other than the two handled ones does nothing.
            switch (dualCacheSynchronizeStrategy)
            {
                case DualRamDiskCacheSynchronizationStrategy.RewriteRamData:
                    RewriteRamData();
                    break;
                case DualRamDiskCacheSynchronizationStrategy.UpdateDiskData:
                    UpdateDiskData();
                    break;
            }
        }

        private void RewriteRamData()
        {
            // Clearing first drops entries that exist only in RAM, so afterwards RAM holds only
            // what the disk cache returned.
            _ramCache.RemoveAll();
            IDictionary<string, IImageWrapper<TImage>> diskData = _diskCache.GetAll();
            _ramCache.Put(diskData);
        }

        private void UpdateDiskData()
        {
            IDictionary<string, IImageWrapper<TImage>> ramData = _ramCache.GetAll();
            IDictionary<string, IImageWrapper<TImage>> diskData = _diskCache.GetAll();

            foreach (KeyValuePair<string, IImageWrapper<TImage>> pair in ramData)
            {
                diskData[pair.Key] = pair.Value;
            }
            // Disk is then cleared and refilled from ramData, so it ends with the RAM entries;
            // ramData was read before the clear.
            _diskCache.RemoveAll();
            _diskCache.Put(ramData);
        }
    }
}
