/*
 * In-memory image cache over a dictionary that subclasses supply; Put overwrites existing keys and
 * Get throws on a miss.
 */
using System.Collections.Generic;

namespace Core.Helpers.Cache
{
    public abstract class RamImageCache<TImage> : ICache<string, IImageWrapper<TImage>>
    {
        /// <summary>
        /// Left null by the constructor; a subclass must assign it before any member is called.
        /// </summary>
        protected IDictionary<string, IImageWrapper<TImage>> Images;

        protected RamImageCache()
        {
        }

        public void Put(string key, IImageWrapper<TImage> obj)
        {
            Images[key] = obj;
        }

        public void Put(IDictionary<string, IImageWrapper<TImage>> objects)
        {
            foreach (var pair in objects)
            {
                Put(pair.Key, pair.Value);
            }
        }

        public IImageWrapper<TImage> Get(string key)
        {
            if (Images.TryGetValue(key, out IImageWrapper<TImage> wrapper))
            {
                return wrapper;
            }
            // A missing key throws KeyNotFoundException rather than returning null.
            throw new KeyNotFoundException("Element with key " + key + " does not exist");
        }

        public void Remove(string key)
        {
            Images.Remove(key);
        }

        public void RemoveAll()
        {
            Images.Clear();
        }

        public IDictionary<string, IImageWrapper<TImage>> GetAll()
        {
            // Returns the live dictionary, so changes by the caller alter the cache.
            return Images;
        }
    }
}
