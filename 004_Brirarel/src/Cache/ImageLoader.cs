/*
 * Fetches an image's bytes over HTTP using the server's credentials and turns them into an image
 * wrapper through the image factory.
 */
using System.Threading.Tasks;
using Common.Helpers;
using Core.Helpers.Cache;
using Core.Helpers.ScrollableMultipicture;
using Core.Network;

namespace Brirarel.Cache
{
    public class ImageLoader<TImage> : IImageLoader<TImage>
    {
        private readonly IHttpClient _httpClient;
        private readonly IImageFactory<TImage> _imageFactory;

        public ImageLoader(IHttpClient httpClient, IImageFactory<TImage> imageFactory)
        {
            _httpClient = httpClient;
            _imageFactory = imageFactory;
        }

        public async Task<IImageWrapper<TImage>> LoadImageAsync(string url, ServerConnectionParams connectionParams)
        {
            var data = await _httpClient.GetDataAsync(url, connectionParams.User, connectionParams.Password,
                connectionParams.UseActiveDirectory);
            // Null data gives default (null). The factory, for example AndroidBitmapFactory, may
            // itself return null when the prepared data is empty.
            return data == null ? default : _imageFactory.CreateImage(data);
        }
    }
}
