/*
 * Holds image bytes and yields an image scaled by a factor that defaults to one.
 */
namespace Core.Helpers.Cache
{
    public interface IImageWrapper<T>
    {
        T GetImage(double scaleFactor = 1);
        byte[] ImageData { get; }
    }
}
