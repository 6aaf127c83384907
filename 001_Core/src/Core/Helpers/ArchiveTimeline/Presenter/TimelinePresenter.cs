/*
 * Drives the archive timeline view: taps, scrolls, long presses and pinches update the visible
 * window in the model and the view, and fragments are loaded from the provider into a local cache
 * before being shown. Each load cancels the previous one and gets a fresh id, and only results
 * tagged with the latest id reach the view. Pinch zooming works against borders saved at the end
 * of the last gesture or border change, and TimelineScrolledByUser decides whether the window
 * follows the playback position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Helpers.ArchiveTimeline.ArchiveFragments;
using Core.Helpers.ArchiveTimeline.Model;
using Core.Helpers.ArchiveTimeline.View;

namespace Core.Helpers.ArchiveTimeline.Presenter
{
    public class TimelinePresenter : ITimelineViewPresenter
    {
        private readonly ITimelineView _timelineView;

        private readonly TimelineModel _timelineModel;

        private readonly IArchiveFragmentsProvider _archiveFragmentsProvider;

        /// <summary>
        /// Shared by all loads; merges server results so later requests inside the cached span can
        /// be shown before the server replies.
        /// </summary>
        private readonly ArchiveFragmentsCache _fragmentsCache = new ArchiveFragmentsCache();

        /// <summary>
        /// Borders and indicator position captured before a pinch; every pinch step scales from
        /// these rather than from the current borders.
        /// </summary>
        private DateTime _fromTimeBeforeScaling;

        private DateTime _toTimeBeforeScaling;

        private DateTime _indicatorPositionBeforeScaling;

        private TimeSpan TimeScaleBeforeScaling
        { get { return _toTimeBeforeScaling - _fromTimeBeforeScaling; } }

        private TimeSpan _additionalFragmentsLoadDelay = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Id of the newest load; OnFragmentsLoaded ignores results carrying any other id.
        /// </summary>
        private Guid _lastShowFragmentsTaskId = Guid.Empty;

        private DateTime _lastAdditionalFragmentsLoadAttempt;

        /// <summary>
        /// Replaced on every load; each load task keeps and disposes its own instance.
        /// </summary>
        private CancellationTokenSource _tokenSource = new CancellationTokenSource();

        public TimelinePresenter(ITimelineView timelineView, TimelineModel timelineModel, IArchiveFragmentsProvider archiveFragmentsProvider)
        {
            _timelineView = timelineView;
            _timelineModel = timelineModel;
            _archiveFragmentsProvider = archiveFragmentsProvider;

            _fromTimeBeforeScaling = timelineModel.FromTime;
            _toTimeBeforeScaling = timelineModel.ToTime;

            // Set 15 s ahead, so with the 15 s throttle the first automatic load can happen only
            // 30 s after construction: created at T, the check T+15s+15s > now holds until T+30s.
            _lastAdditionalFragmentsLoadAttempt = DateTime.Now.AddMilliseconds(_additionalFragmentsLoadDelay.TotalMilliseconds);

            _timelineView.Tapped += TimelineViewTapped;
            _timelineView.OnScrolled += TimelineViewOnScrolled;
            _timelineView.LongPressBegan += RaiseLongPressBegan;
            _timelineView.LongPressEnded += RaiseLongPressEnded;
            _timelineView.PinchGestureRecognized += OnPinchGestureRecognized;
            _timelineView.PinchGestureEnded += OnPinchGestureEnded;
            _timelineView.TimelineScrolledToBorder += TimelineViewOnTimelineScrolledToBorder;

            _timelineView.UpdateTimeBorders(timelineModel.FromTime, timelineModel.ToTime);
        }

        public Task LoadAndShowFragmentsAsync(LoadFragmentsTaskType taskType)
        {
            // The previous source may already have been disposed by its finished task, and Cancel
            // then throws ObjectDisposedException; the empty catch absorbs that.
            try
            {
                //сперва отменим запущенный таск загрузки фрагментов
                _tokenSource.Cancel();
            }
            catch (Exception) { }

            _tokenSource = new CancellationTokenSource();
            //сгенерируем идентификатор таска на случай, если закончится другой таск
            //тогда таймлайн не перерисуется, т.к. перерисовка осуществляется только у самого последнего таска
            Guid taskId = Guid.NewGuid();
            _lastShowFragmentsTaskId = taskId;

            return CreateNewLoadFragmentsTask(taskId, taskType);
        }

        public void SetTimeBorders(DateTime fromTime, DateTime toTime)
        {
            _timelineModel.FromTime = fromTime;
            _timelineModel.ToTime = toTime;
            // Resetting the pinch baseline here makes the next pinch scale from the new borders.
            _fromTimeBeforeScaling = fromTime;
            _toTimeBeforeScaling = toTime;
            _timelineView.UpdateTimeBorders(fromTime, toTime);
        }

        public void SetPositionOnTimeline(DateTime position)
        {
            TimelineScrolledByUser = false;
            _timelineView.UpdatePositionIndicator(position);
            _indicatorPositionBeforeScaling = position;
            RaiseNewArchiveTimeRequested(position);
        }

        public async void ScrollTimelineToTime(DateTime time)
        {
            try
            {
                TimelineScrolledByUser = false;
                // Centres a window one maximum scale wide on the time: with a maximum of 3,600,000
                // ms and 12:00, the borders become 11:30 to 12:30.
                double scale = _timelineModel.MaximumTimeScaleInMs;
                SetTimeBorders(time.AddMilliseconds(-1 * scale / 2), time.AddMilliseconds(scale / 2));
                _timelineView.ScrollToPosition(time, true);
                // Always fetches from the server for the new window; any exception from the load
                // is swallowed below.
                await LoadAndShowFragmentsAsync(LoadFragmentsTaskType.ForcedFetchFragmentsFromServerAndAddToCache);
            }
            catch (Exception) { }
        }

        public void ChangeTimelineVisibility(bool visible)
        {
            _timelineView.ChangeVisibility(visible);
        }

        public void SetPositionOfPositionIndicator(DateTime timestamp)
        {
            try
            {
                _indicatorPositionBeforeScaling = timestamp;
                _timelineView.UpdatePositionIndicator(timestamp);
                ScrollTimelineToMakePositionIndicatorVisibleIfNeed(timestamp);
                // Throttled; may start a server load when the position is outside every shown
                // fragment.
                LoadAdditionalFragmentsIfNeed(timestamp);
            }
            catch (Exception) { }
        }

        private Task CreateNewLoadFragmentsTask(Guid newTaskId, LoadFragmentsTaskType taskType)
        {
            // Captured before starting so this task keeps using its own token after a newer load
            // replaces the field.
            CancellationTokenSource tokenSource = _tokenSource;
            // The delegate is async, so StartNew yields a Task<Task> returned as Task, which
            // completes when the delegate reaches its first await.
            // FromCurrentSynchronizationContext runs it on the caller's context and throws if the
            // calling thread has none.
            return Task.Factory.StartNew(async () =>
            {
                try
                {
                    DateTime fromTime = _timelineModel.FromTime;
                    DateTime toTime = _timelineModel.ToTime;
                    _timelineView.ChangeLoadingIndicatorState(LoadingIndicatorState.Loading);

                    switch (taskType)
                    {
                        case LoadFragmentsTaskType.FetchFragmentsIfNeedFromServerAndAddToCache:
                            if (_fragmentsCache.HasFragments)
                            {
                                // Cache path: show cached fragments at once and hide the
                                // indicator, then fetch, merge and re-query the cache so the view
                                // ends with the merged fragments.
                                if (_fragmentsCache.FirstFragmentFromTime <= fromTime && _fragmentsCache.LastFragmentToTime >= toTime)
                                {
                                    // The token reaches only these cache reads; server fetches are
                                    // not cancelled, and a stale task's results are filtered by
                                    // the id check in OnFragmentsLoaded instead.
                                    List<ArchiveFragment> fragmentsForTimeIntervalFromCache = await _fragmentsCache.GetFragmentsForTimeIntervalAsync(fromTime, toTime, tokenSource.Token);
                                    OnFragmentsLoaded(fragmentsForTimeIntervalFromCache, newTaskId);
                                    _timelineView.ChangeLoadingIndicatorState(LoadingIndicatorState.Hidden);
                                    FragmentsList fragmentsFromServer = await _archiveFragmentsProvider.GetArchiveFragmentsAsync(fromTime,
                                        toTime, DateTime.MaxValue);
                                    await _fragmentsCache.AddFragmentsToCacheAsync(fragmentsFromServer.Fragments);
                                    fragmentsForTimeIntervalFromCache = await _fragmentsCache.GetFragmentsForTimeIntervalAsync(fromTime, toTime, tokenSource.Token);
                                    OnFragmentsLoaded(fragmentsForTimeIntervalFromCache, newTaskId);
                                }
                                else
                                {
                                    // When the cache does not cover the window, the server list is
                                    // shown directly rather than the merged cache contents.
                                    FragmentsList fragmentsFromServer = await _archiveFragmentsProvider.GetArchiveFragmentsAsync(fromTime,
                                        toTime, DateTime.MaxValue);
                                    await _fragmentsCache.AddFragmentsToCacheAsync(fragmentsFromServer.Fragments);
                                    OnFragmentsLoaded(fragmentsFromServer.Fragments, newTaskId);
                                }
                            }
                            else
                            {
                                FragmentsList fragmentsFromServer = await _archiveFragmentsProvider.GetArchiveFragmentsAsync(fromTime,
                                    toTime, DateTime.MaxValue);
                                await _fragmentsCache.AddFragmentsToCacheAsync(fragmentsFromServer.Fragments);
                                OnFragmentsLoaded(fragmentsFromServer.Fragments, newTaskId);
                            }
                            break;
                        // Forced path: always asks the server, caches the result and shows the raw
                        // server list.
                        case LoadFragmentsTaskType.ForcedFetchFragmentsFromServerAndAddToCache:
                            FragmentsList forcedFetchedFragmentsFromServer = await _archiveFragmentsProvider.GetArchiveFragmentsAsync(fromTime,
                                toTime, DateTime.MaxValue);
                            await _fragmentsCache.AddFragmentsToCacheAsync(forcedFetchedFragmentsFromServer.Fragments);
                            OnFragmentsLoaded(forcedFetchedFragmentsFromServer.Fragments, newTaskId);
                            break;
                    }
                }
                catch (Exception) { }
                finally
                {
                    _timelineView.ChangeLoadingIndicatorState(LoadingIndicatorState.Hidden);
                    // Disposes this load's own source, not that of a newer load.
                    tokenSource.Dispose();
                }
            }, tokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public async void ViewAppear()
        {
            // Clears the shown fragments first, so the view stays empty until the forced fetch
            // returns.
            _timelineModel.Fragments = new List<ArchiveFragment>();
            _timelineView.ShowFragments(_timelineModel.Fragments);
            await LoadAndShowFragmentsAsync(LoadFragmentsTaskType.ForcedFetchFragmentsFromServerAndAddToCache);
        }

        /// <summary>
        /// Если загруженные фрагменты отображаются на таймлайне
        /// </summary>
        /// <param name="fragments">Загруженные фрагменты</param>
        /// <param name="taskId">Идентификатор задачи по фрагментам</param>
        private void OnFragmentsLoaded(List<ArchiveFragment> fragments, Guid taskId)
        {
            // Results from any load but the newest are discarded, so an older request finishing
            // late cannot overwrite a newer window.
            if (_lastShowFragmentsTaskId != taskId)
            {
                return;
            }

            _timelineModel.Fragments = fragments;
            _timelineView.ShowFragments(_timelineModel.Fragments);
        }

        private void ScaleTimeline(double scaleFactor, double scaleLocation)
        {
            double currentScaleInMs = TimeScaleBeforeScaling.TotalMilliseconds;
            double scaledScaleInMs = currentScaleInMs / scaleFactor;
            bool needToScale = scaledScaleInMs > _timelineModel.MinimumTimeScaleInMs && scaledScaleInMs < _timelineModel.MaximumTimeScaleInMs;
            // A resulting span not strictly between the model's minimum and maximum leaves the
            // window unchanged for this step.
            if (!needToScale)
            {
                return;
            }

            // The removed span is split by where the pinch happened so that time stays under the
            // fingers: baseline 60 min, factor 2 gives 30 min; at a quarter of the width the start
            // moves forward 7.5 min and the end back 22.5 min, keeping the old 15-minute point in
            // place.
            double scaleDifferenceInMs = currentScaleInMs - scaledScaleInMs;

            double percentsBeforeScaling = scaleLocation / _timelineView.WidthInPixels;
            double percentsAfterScaling = 1 - percentsBeforeScaling;

            _timelineModel.FromTime = _fromTimeBeforeScaling.AddMilliseconds(percentsBeforeScaling * scaleDifferenceInMs);
            _timelineModel.ToTime = _toTimeBeforeScaling.AddMilliseconds(-1 * percentsAfterScaling * scaleDifferenceInMs);
            _timelineView.UpdateTimeBorders(_timelineModel.FromTime, _timelineModel.ToTime);

            // Re-places the indicator at its pre-gesture time within the new borders, which may
            // also scroll the view or start a throttled load.
            SetPositionOfPositionIndicator(_indicatorPositionBeforeScaling);
            TimelineScrolledByUser = true;
        }

        private void ScrollTimelineToMakePositionIndicatorVisibleIfNeed(DateTime currentPosition)
        {
            // Nothing to do while the indicator is visible, or while a user scroll or pinch has
            // left it off screen.
            if (!_timelineView.IsPositionIndicatorGoneFromScreen())
            {
                return;
            }

            if (TimelineScrolledByUser)
            {
                return;
            }

            bool timelineBordersAllowToShowPositionIndicator = currentPosition > _timelineModel.FromTime &&
                                                               currentPosition < _timelineModel.ToTime;
            // If the position lies outside the window, the window is re-centred on it first, which
            // also starts a forced fetch; the view then scrolls to it in both cases.
            if (!timelineBordersAllowToShowPositionIndicator)
            {
                ScrollTimelineToTime(currentPosition);
            }

            _timelineView.ScrollToPosition(currentPosition, true);
        }

        private async void LoadAdditionalFragmentsIfNeed(DateTime timestamp)
        {
            try
            {
                // Throttle: returns unless 15 s have passed since the last attempt.
                if (_lastAdditionalFragmentsLoadAttempt.AddMilliseconds(_additionalFragmentsLoadDelay.TotalMilliseconds) > DateTime.Now)
                {
                    return;
                }

                // Bounds are inclusive here, unlike the cache's strict check; a position in a gap
                // between shown fragments triggers a forced reload.
                bool timestampIntersectsWithAnyFragment = _timelineModel.Fragments.Any(f => timestamp >= f.FromTime && timestamp <= f.ToTime);
                if (!timestampIntersectsWithAnyFragment)
                {
                    _lastAdditionalFragmentsLoadAttempt = DateTime.Now;
                    await LoadAndShowFragmentsAsync(LoadFragmentsTaskType.ForcedFetchFragmentsFromServerAndAddToCache);
                }
            }
            catch (Exception) { }
        }

        private void ShiftTimeBorders(ScrollDirection direction)
        {
            // Moves both borders by half the visible span, keeping its width: 10:00–12:00 scrolled
            // left becomes 09:00–11:00.
            double timeScaleInMs = _timelineModel.TimeScale.TotalMilliseconds;

            DateTime newFromTime = _timelineModel.FromTime;
            DateTime newToTime = _timelineModel.ToTime;
            if (direction == ScrollDirection.Left)
            {
                newToTime = newToTime.AddMilliseconds(-1 * timeScaleInMs / 2d);
                newFromTime = newFromTime.AddMilliseconds(-1 * timeScaleInMs / 2d);
            }
            else
            {
                newToTime = newToTime.AddMilliseconds(timeScaleInMs / 2d);
                newFromTime = newFromTime.AddMilliseconds(timeScaleInMs / 2d);
            }
            SetTimeBorders(newFromTime, newToTime);
        }

        /// <summary>
        /// True when the indicator was off screen after the last user scroll or pinch; while set,
        /// playback updates do not move the window.
        /// </summary>
        public bool TimelineScrolledByUser { get; set; }

        private void OnPinchGestureEnded()
        {
            // Pinch steps always scale from the baseline, so it advances only when the gesture
            // ends; the next pinch starts from the borders reached.
            _fromTimeBeforeScaling = _timelineModel.FromTime;
            _toTimeBeforeScaling = _timelineModel.ToTime;
            TimelineScrolledByUser = _timelineView.IsPositionIndicatorGoneFromScreen();
        }

        private void OnPinchGestureRecognized(object sender, PinchGestureEventArgs args)
        {
            ScaleTimeline(args.ScaleFactor, args.Location);
        }

        private void TimelineViewOnScrolled()
        {
            TimelineScrolledByUser = _timelineView.IsPositionIndicatorGoneFromScreen();
        }

        private bool CheckIfNeedToLoadArchiveFragments(ScrollDirection direction)
        {
            if (_timelineModel.Fragments.Any() == false)
            {
                return true;
            }

            // Both bounds use FromTime. Scrolling left skips loading while the window starts after
            // the earliest start; scrolling right skips while it ends before the latest start.
            DateTime minFragmentTimestamp = _timelineModel.Fragments.Min(f => f.FromTime);
            DateTime maxFragmentTimestamp = _timelineModel.Fragments.Max(f => f.FromTime);
            if (direction == ScrollDirection.Left)
            {
                if (_timelineModel.FromTime > minFragmentTimestamp)
                {
                    return false;
                }
            }
            else
            {
                if (_timelineModel.ToTime < maxFragmentTimestamp)
                {
                    return false;
                }
            }
            return true;
        }

        private void TimelineViewTapped(DateTime positionInView)
        {
            SetPositionOnTimeline(positionInView);
        }

        public event Action<DateTime> NewArchiveTimeRequested;

        private void RaiseNewArchiveTimeRequested(DateTime requestedTime)
        {
            NewArchiveTimeRequested?.Invoke(requestedTime);
        }

        public event Action LongPressBegan;

        public event Action<DateTime> LongPressEnded;

        private void RaiseLongPressBegan()
        {
            LongPressBegan?.Invoke();
        }

        private void RaiseLongPressEnded(DateTime position)
        {
            // The position is applied, and NewArchiveTimeRequested raised, before listeners hear
            // LongPressEnded.
            SetPositionOnTimeline(position);
            LongPressEnded?.Invoke(position);
        }

        private async void TimelineViewOnTimelineScrolledToBorder(object sender, TimelineScrolledToBorderEventArgs args)
        {
            try
            {
                // Read before the shift so the indicator can be put back at the same time once the
                // borders move.
                DateTime curPositionBeforeScaling = _timelineView.GetCurrentPosition();
                ShiftTimeBorders(args.ScrollDirection);

                _timelineView.UpdateTimeBorders(_timelineModel.FromTime, _timelineModel.ToTime);
                _timelineView.UpdatePositionIndicator(curPositionBeforeScaling);
                _timelineView.ScrollToPosition(args.CurrentTime, false);

                // Loads only when the shifted window reaches past the shown fragments, and then
                // through the cache-first path.
                if (CheckIfNeedToLoadArchiveFragments(args.ScrollDirection))
                {
                    await LoadAndShowFragmentsAsync(LoadFragmentsTaskType.FetchFragmentsIfNeedFromServerAndAddToCache);
                }
            }
            catch (Exception) { }
        }
    }
}
