/*
 * Keeps each cached picture's encoded bytes as one file in a multipicture_images subfolder of the
 * given cache folder, with the key used as the file name. Reads wrap the bytes in a
 * BitmapImageWrapper of the fixed cell size. The overrides here supply file access to the
 * ImageToDiskSerializer base.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Graphics;
using Core.Helpers.Cache;
using Size = Core.Helpers.Helpers.Size;

namespace Brirarel.Cache
{
    /// <summary>
    /// Stores each cached picture as one file, named by its key, in a folder of the cache directory.
    /// </summary>
    public class BitmapSerializer : ImageToDiskSerializer<Bitmap>
    {
        private const string ImagesFolderName = "multipicture_images";

        private readonly Size _imageSize;

        public BitmapSerializer(string cacheFolderPath, Size imageSize)
            : base(Path.Combine(cacheFolderPath, ImagesFolderName))
        {
            _imageSize = imageSize;
        }

        /// <summary>
        /// Deleting a key with no file does nothing.
        /// </summary>
        public override void Delete(string key)
        {
            var path = GetAbsolutePath(key);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The key becomes the file name unchanged, so keys must be valid file names.
        /// </summary>
        protected override string GetAbsolutePath(string fileName)
        {
            return Path.Combine(CacheFolderPath, fileName);
        }

        protected override void SerializeData(string filePath, byte[] data)
        {
            // The folder is created on every write; CreateDirectory does nothing when it already
            // exists.
            Directory.CreateDirectory(CacheFolderPath);
            File.WriteAllBytes(GetAbsolutePath(filePath), data);
        }

        protected override IImageWrapper<Bitmap> DeserializeData(string filePath)
        {
            var path = GetAbsolutePath(filePath);
            // A missing file yields null rather than an exception.
            return File.Exists(path) ? new BitmapImageWrapper(File.ReadAllBytes(path), _imageSize) : null;
        }

        protected override IEnumerable<string> GetAllExistingKeys()
        {
            // Before anything is written there is no folder, so the result is an empty list. Every
            // file in the folder counts as a key by its bare name.
            return Directory.Exists(CacheFolderPath)
                ? Directory.EnumerateFiles(CacheFolderPath).Select(Path.GetFileName).ToList()
                : new List<string>();
        }
    }
}
