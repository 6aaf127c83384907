/*
 * Video view that switches stream format and shows a loading indicator.
 */
using Common.Helpers;

namespace Brirarel.Interfaces
{
    public interface IVideoDisplayView
    {
        void SwitchStreamFormatTo(VideoStreamFormat format);

        void ShowLoadingIndicator();
    }
}
