/*
 * An immutable pair of int dimensions, with Empty as 0 by 0.
 */
namespace Core.Helpers.Helpers
{
    public struct Size
    {
        public static readonly Size Empty = new Size(0, 0);

        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }
}
