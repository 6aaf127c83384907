/*
 * Maps a raw image byte array to a prepared byte array.
 */
namespace Core.Helpers.ScrollableMultipicture
{
    public interface IImageDataPreparer
    {
        byte[] Prepare(byte[] imageRawData);
    }
}
