using Core.Helpers.ScrollableMultipicture;

namespace Brirarel.Cache
{
    /// <summary>
    /// For frame bodies already split from their part headers: the data is used as it is.
    /// </summary>
    public class ImageDataWithoutHeaderPreparer : IImageDataPreparer
    {
        public byte[] Prepare(byte[] imageRawData)
        {
            return imageRawData;
        }
    }
}
