/*
 * Disk-backed image cache with no state of its own. Every put, get and remove is forwarded to the
 * ImageToDiskSerializer it wraps, so results reflect the files at the moment of the call.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Helpers.Cache;

namespace Brirarel.Cache
{
    /// <summary>
    /// Disk level of the image cache: every call goes straight to the serializer's files.
    /// </summary>
    public class DiskImageCache<TImage> : ICache<string, IImageWrapper<TImage>>
    {
        private readonly ImageToDiskSerializer<TImage> _serializer;

        public DiskImageCache(ImageToDiskSerializer<TImage> serializer)
        {
            _serializer = serializer;
        }

        public void Put(string key, IImageWrapper<TImage> obj)
        {
            _serializer.Serialize(key, obj);
        }

        public void Put(IDictionary<string, IImageWrapper<TImage>> objects)
        {
            _serializer.Serialize(objects);
        }

        public IImageWrapper<TImage> Get(string key)
        {
            return _serializer.Deserialize(key);
        }

        public void Remove(string key)
        {
            _serializer.Delete(key);
        }

        public void RemoveAll()
        {
            // RemoveAll deserializes every entry just to learn the keys, so it reads all the
            // files. It copies the keys with ToList before deleting any of them.
            foreach (var key in _serializer.DeserializeAll().Keys.ToList())
            {
                _serializer.Delete(key);
            }
        }

        public IDictionary<string, IImageWrapper<TImage>> GetAll()
        {
            return _serializer.DeserializeAll();
        }
    }
}
