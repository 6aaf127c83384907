/*
 * Wraps image bytes in an IImageWrapper for the given image type.
 */
using Core.Helpers.Cache;

namespace Core.Helpers.ScrollableMultipicture
{
    public interface IImageFactory<TImage>
    {
        IImageWrapper<TImage> CreateImage(byte[] imageBytes);
    }
}
