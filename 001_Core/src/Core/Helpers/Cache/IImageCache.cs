namespace Core.Helpers.Cache
{
    /// <summary>
    /// The dual RAM/disk cache of images, keyed by camera id.
    /// </summary>
    public interface IImageCache<TImage> : IDualRamDiskCache<string, IImageWrapper<TImage>>
    {
    }
}
