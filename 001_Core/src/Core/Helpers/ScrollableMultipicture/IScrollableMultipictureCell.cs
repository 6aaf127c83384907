/*
 * One grid cell: it reports its Size and shows an image, a title and a loading indicator. It is
 * contravariant in the image type.
 */
using Core.Helpers.Helpers;

namespace Core.Helpers.ScrollableMultipicture
{
    public interface IScrollableMultipictureCell<in TImage>
    {
        Size Size { get; }
        void ShowImage(TImage bitmap);
        void SetLoadingIndicatorVisibility(bool isVisible);
        void SetTitle(string title);
    }
}
