/*
 * Declares the archive timeline view. It raises gesture and scroll events and receives fragments,
 * time borders, position indicator updates, loading state and visibility from its driver.
 * GetCurrentPosition and IsPositionIndicatorGoneFromScreen let the caller read back what the view
 * shows.
 */
using System;
using Core.Helpers.ArchiveTimeline.ArchiveFragments;
using Core.Helpers.ArchiveTimeline.Model;
using System.Collections.Generic;

namespace Core.Helpers.ArchiveTimeline.View
{
    public interface ITimelineView
    {
        event Action<DateTime> Tapped;
        event Action OnScrolled;
        event Action LongPressBegan;
        event Action<DateTime> LongPressEnded;
        event Action PinchGestureEnded;
        event EventHandler<PinchGestureEventArgs> PinchGestureRecognized;
        event EventHandler<TimelineScrolledToBorderEventArgs> TimelineScrolledToBorder;

        double WidthInPixels { get; }

        bool IsPositionIndicatorGoneFromScreen();

        void ShowFragments(List<ArchiveFragment> fragments);

        /// <summary>
        /// Callers that omit toCenter get true.
        /// </summary>
        void ScrollToPosition(DateTime time, bool toCenter = true);

        void UpdateTimeBorders(DateTime fromTime, DateTime toTime);

        void UpdatePositionIndicator(DateTime time);

        void ChangeLoadingIndicatorState(LoadingIndicatorState state);

        void ChangeVisibility(bool visible);

        DateTime GetCurrentPosition();
    }
}
