/*
 * Keeps a lock-guarded, start-time-sorted list of archive fragments that grows as server results
 * are added, and the async methods run the locked work on the thread pool. Adding skips fragments
 * already present, stretches the first or last cached fragment when a new one overlaps its edge,
 * and otherwise inserts and re-sorts. Queries then select the fragments that lie in or cross a
 * requested interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Helpers.ArchiveTimeline.ArchiveFragments
{
    public class ArchiveFragmentsCache
    {
        /// <summary>
        /// Kept sorted by FromTime via ArchiveFragment.CompareTo after every insert; First and Last
        /// below rely on that order.
        /// </summary>
        private readonly List<ArchiveFragment> _fragments = new List<ArchiveFragment>();
        private readonly object _lockObj = new object();

        public DateTime FirstFragmentFromTime
        {
            get
            {
                lock (_lockObj)
                {
                    // An empty cache reports MaxValue here and MinValue for LastFragmentToTime, so
                    // a check like first <= from && last >= to fails on its own.
                    return _fragments.Any() ? _fragments.First().FromTime : DateTime.MaxValue;
                }
            }
        }
        public DateTime LastFragmentToTime
        {
            get
            {
                lock (_lockObj)
                {
                    return _fragments.Any() ? _fragments.Last().ToTime : DateTime.MinValue;
                }
            }
        }

        public bool HasFragments
        {
            get
            {
                lock (_lockObj)
                {
                    return _fragments.Any();
                }
            }
        }

        public Task<List<ArchiveFragment>> GetFragmentsForTimeIntervalAsync(DateTime fromTime, DateTime toTime, CancellationToken token)
        {
            return Task<List<ArchiveFragment>>.Run(() => GetFragmentsForTimeInterval(fromTime, toTime, token), token);
        }

        public Task AddFragmentsToCacheAsync(List<ArchiveFragment> fragments)
        {
            return Task.Run(() =>
            {
                AddFragmentsToCache(fragments);
            });
        }

        private void AddFragmentsToCache(List<ArchiveFragment> fragments)
        {
            lock (_lockObj)
            {
                if (fragments.Any() == false)
                {
                    return;
                }

                bool needToSortCache = false;
                foreach (ArchiveFragment fragment in fragments)
                {
                    // A fragment matching a cached one by id or by identical bounds is dropped, so
                    // re-fetching the same interval adds nothing.
                    bool fragmentAlreadyInCache = _fragments.Any(f => f.Id == fragment.Id || f.TimeBoundsEquals(fragment));
                    if (fragmentAlreadyInCache)
                    {
                        continue;
                    }

                    // A merge edits a cached fragment in place, so lists already returned by a
                    // query see the new bounds too.
                    bool fragmentMerged = MergeWithExistingFragmentsIfNeed(fragment);
                    if (fragmentMerged)
                    {
                        continue;
                    }

                    _fragments.Add(fragment);
                    // Only inserts set the flag: a merge either moves the first fragment's start
                    // earlier or the last fragment's end later, and neither changes the start-time
                    // order.
                    needToSortCache = true;
                }

                if (needToSortCache)
                {
                    _fragments.Sort();
                }
            }
        }

        private List<ArchiveFragment> GetFragmentsForTimeInterval(DateTime fromTime, DateTime toTime, CancellationToken token)
        {
            lock (_lockObj)
            {
                var retList = new List<ArchiveFragment>();

                // Selects fragments wholly inside the interval or containing either interval end
                // strictly inside them: for 10:00–11:00, 09:30–10:15 and 09:00–12:00 qualify, but
                // 09:00–10:00 does not, since touching a bound does not count.
                var fragmentsThatAreWithinTheBoundsOfTheRequiredInterval = _fragments.FindAll(f =>
                {
                    if (f.FromTime >= fromTime && f.ToTime <= toTime)
                    {
                        return true;
                    }

                    if (IsWithinTheBounds(fromTime, f.FromTime, f.ToTime) || IsWithinTheBounds(toTime, f.FromTime, f.ToTime))
                    {
                        return true;
                    }

                    return false;
                });

                retList.AddRange(fragmentsThatAreWithinTheBoundsOfTheRequiredInterval);

                if (_fragments.Any() == false)
                {
                    return retList;
                }

                ArchiveFragment firstFragment = _fragments.First();
                bool firstFragmentOverlapsRequestedInterval = IsWithinTheBounds(fromTime, firstFragment.FromTime, firstFragment.ToTime);
                bool firstFragmentAlreadyAdded = _fragments.All(f => f.Id != firstFragment.Id);
                if (firstFragmentOverlapsRequestedInterval && firstFragmentAlreadyAdded)
                {
                    retList.Add(firstFragment);
                }

                ArchiveFragment lastFragment = _fragments.Last();
                bool lastFragmentOverlapsRequestedInterval = IsWithinTheBounds(fromTime, lastFragment.FromTime, lastFragment.ToTime);
                bool lastFragmentAlreadyAdded = _fragments.All(f => f.Id != lastFragment.Id);
                bool shouldAddLastFragment = firstFragment.Id != lastFragment.Id && lastFragmentOverlapsRequestedInterval && lastFragmentAlreadyAdded;
                if (shouldAddLastFragment)
                {
                    retList.Add(lastFragment);
                }

                retList.Sort();

                // Cancellation is checked only once the result is built; a cancelled token throws
                // OperationCanceledException instead of returning.
                token.ThrowIfCancellationRequested();

                return retList;
            }
        }

        public bool HasFragmentsForTimeInterval(DateTime fromTime, DateTime toTime)
        {
            lock (_lockObj)
            {
                // True when the cached span reaches from fromTime to toTime; gaps between
                // fragments inside that span are not considered.
                return _fragments.Any() && _fragments.First().FromTime <= fromTime && _fragments.Last().ToTime >= toTime;
            }
        }

        //в случае, если фрагменту непосредственно предшествует/за ним следует другой фрагмент
        //то тогда они сливаются в один фрагмент
        private bool MergeWithExistingFragmentsIfNeed(ArchiveFragment fragment)
        {
            if (_fragments.Any() == false)
            {
                return false;
            }

            // Prepend case: the new fragment starts before the first fragment and ends strictly
            // inside it. With first 10:00–11:00, a new 09:30–10:30 makes it 09:30–11:00, while a
            // new 09:30–10:00 only touches its start and is not merged.
            ArchiveFragment firstFragment = _fragments.First();
            if (IsWithinTheBounds(fragment.ToTime, firstFragment.FromTime, firstFragment.ToTime) && fragment.FromTime < firstFragment.FromTime)
            {
                firstFragment.FromTime = fragment.FromTime;
                return true;
            }

            ArchiveFragment lastFragment = _fragments.Last();
            // Appends: the new fragment starts inside the last fragment, and the last fragment's
            // end is moved to the new end only when that end is later.
            bool shouldMergeFragments = lastFragment.Id != firstFragment.Id
                                        && IsWithinTheBounds(fragment.FromTime, lastFragment.FromTime, lastFragment.ToTime)
                                        && fragment.ToTime > lastFragment.FromTime;
            // With a single cached fragment, first and last are the same, so only the prepend case
            // can merge and a fragment starting inside it is added as a new entry.
            if (shouldMergeFragments)
            {
                if (fragment.ToTime > lastFragment.ToTime)
                {
                    lastFragment.ToTime = fragment.ToTime;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both comparisons are strict, so a time equal to either bound counts as outside.
        /// </summary>
        private static bool IsWithinTheBounds(DateTime time, DateTime fromTimeBound, DateTime toTimeBound)
        {
            return time > fromTimeBound && time < toTimeBound;
        }
    }
}
