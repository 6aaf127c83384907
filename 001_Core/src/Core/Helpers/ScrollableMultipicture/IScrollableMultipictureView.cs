/*
 * Scrolling multipicture grid contract: per-index bitmap, loading indicator and cell size, a title
 * with a server-view flag, and reload of one cell or the whole grid. It also opens fullscreen for
 * one camera with a mode, raw previews keyed by camera id, and the current view.
 */
using System;
using System.Collections.Generic;
using Common.Helpers;
using Core.Helpers.Helpers;

namespace Core.Helpers.ScrollableMultipicture
{
    public interface IScrollableMultipictureView<in TImage>
    {
        void ShowBitmap(TImage bitmap, int cameraIndex);

        void SetLoadingIndicatorVisibility(bool isVisible, int cameraIndex);

        Size GetCellSize(int cellIndex);

        void SetTitle(string title, bool isServerView);

        void ShowFullscreenView(Guid cameraId, VideoModeTypes mode,
            Dictionary<Guid, RawFrame> previews, IView grid);

        void ReloadCell(int cellIndex);

        void ReloadGrid();
    }
}
