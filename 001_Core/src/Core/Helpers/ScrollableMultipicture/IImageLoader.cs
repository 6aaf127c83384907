/*
 * Asynchronously loads an image from a URL using server connection parameters, and returns it
 * wrapped.
 */
using Common.Helpers;
using System.Threading.Tasks;
using Core.Helpers.Cache;

namespace Core.Helpers.ScrollableMultipicture
{
    public interface IImageLoader<TImage>
    {
        Task<IImageWrapper<TImage>> LoadImageAsync(string url, ServerConnectionParams connectionParams);
    }
}
