/*
 * Asynchronously supplies the archive fragments between two times, tagged with the given request
 * time.
 */
using System;
using System.Threading.Tasks;

namespace Core.Helpers.ArchiveTimeline.ArchiveFragments
{
    public interface IArchiveFragmentsProvider
    {
        Task<FragmentsList> GetArchiveFragmentsAsync(DateTime fromTime, DateTime toTime, DateTime requestTime);
    }
}
