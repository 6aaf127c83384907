/*
 * Base for storing an image cache on disk: the public methods turn keys and image wrappers into
 * calls on abstract hooks, which subclasses implement against a concrete store. Only the wrapper's
 * ImageData bytes are written, and reading all entries walks the keys the subclass reports.
 */
using System.Collections.Generic;

namespace Core.Helpers.Cache
{
    public abstract class ImageToDiskSerializer<TImage> : IImageSerializer<string, IImageWrapper<TImage>>
    {
        protected string CacheFolderPath;

        protected ImageToDiskSerializer(string cacheFolderPath)
        {
            CacheFolderPath = cacheFolderPath;
        }

        public void Serialize(string path, IImageWrapper<TImage> image)
        {
            // The key is passed unchanged to the hook as its file path.
            SerializeData(path, image.ImageData);
        }

        public void Serialize(IDictionary<string, IImageWrapper<TImage>> images)
        {
            foreach (var image in images)
            {
                Serialize(image.Key, image.Value);
            }
        }

        public IImageWrapper<TImage> Deserialize(string key)
        {
            return DeserializeData(key);
        }

        public IDictionary<string, IImageWrapper<TImage>> DeserializeAll()
        {
            var images = new Dictionary<string, IImageWrapper<TImage>>();
            foreach (var key in GetAllExistingKeys())
            {
                // Keys are loaded one by one; a repeated key keeps the last value read.
                images[key] = Deserialize(key);
            }
            return images;
        }

        public abstract void Delete(string key);
        protected abstract string GetAbsolutePath(string fileName);
        protected abstract void SerializeData(string filePath, byte[] data);
        protected abstract IImageWrapper<TImage> DeserializeData(string filePath);
        protected abstract IEnumerable<string> GetAllExistingKeys();
    }
}
