/*
 * Tracks the chosen video stream format and tells the view to switch to it; CurrentFormat is set
 * before the view call, so it already holds the new value while the switch runs.
 */
using Common.Helpers;
using Brirarel.Interfaces;
using Manager;

namespace Brirarel.Presenters
{
    public class VideoDisplayPresenter
    {
        private readonly IVideoDisplayView _videoDisplayView;

        public VideoStreamFormat CurrentFormat { get; set; }

        public VideoDisplayPresenter(IVideoDisplayView videoDisplayView)
        {
            _videoDisplayView = videoDisplayView;
        }

        public void OnSwitchVideoStreamFormat(VideoStreamFormat newFormat)
        {
            CurrentFormat = newFormat;
            _videoDisplayView.SwitchStreamFormatTo(CurrentFormat);
        }
    }
}
