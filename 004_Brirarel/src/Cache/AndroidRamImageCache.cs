using System.Collections.Concurrent;
using Android.Graphics;
using Core.Helpers.Cache;

namespace Brirarel.Cache
{
    public class AndroidRamImageCache : RamImageCache<Bitmap>
    {
        public AndroidRamImageCache()
        {
            // Frames are put from the receivers' worker threads.
            Images = new ConcurrentDictionary<string, IImageWrapper<Bitmap>>();
        }
    }
}
