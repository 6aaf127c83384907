/*
 * Declares the contract between the archive timeline and its presenter. It covers time borders,
 * position and indicator setters, visibility, and fragment loading, where LoadFragmentsTaskType
 * chooses between fetching only if needed or forcing a server fetch, and both add the results to a
 * cache.
 */
using System;
using System.Threading.Tasks;

namespace Core.Helpers.ArchiveTimeline.Presenter
{
    public enum LoadFragmentsTaskType
    {
        FetchFragmentsIfNeedFromServerAndAddToCache,
        ForcedFetchFragmentsFromServerAndAddToCache,
    }

    public interface ITimelineViewPresenter
    {
        event Action<DateTime> NewArchiveTimeRequested;
        event Action LongPressBegan;
        event Action<DateTime> LongPressEnded;

        void SetTimeBorders(DateTime fromTime, DateTime toTime);

        void SetPositionOnTimeline(DateTime position);

        void ScrollTimelineToTime(DateTime time);

        void SetPositionOfPositionIndicator(DateTime timestamp);

        void ChangeTimelineVisibility(bool visible);

        Task LoadAndShowFragmentsAsync(LoadFragmentsTaskType taskType);
    }

}
