/*
 * Turns a time range into a FragmentsList. The fetcher downloads the XML,
 * ArchiveFragmentsDeserializer parses it, and the result is stamped with the caller's request
 * time. Any exception along the way, including one from a null parse result, yields an empty
 * FragmentsList that carries the same request time, so the task does not fault.
 */
using System;
using System.Xml.Serialization;
using System.Threading.Tasks;
using Core.Network;

namespace Core.Helpers.ArchiveTimeline.ArchiveFragments
{
    public class ArchiveFragmentsProvider : IArchiveFragmentsProvider
    {
        private readonly ArchiveFragmentsFetcher _archiveFragmentsFetcher;

        public ArchiveFragmentsProvider(
            ArchiveFragmentsRequestParameters archiveFragmentsRequestParameters, IHttpClient httpClient)
        {
            _archiveFragmentsFetcher = new ArchiveFragmentsFetcher(
                archiveFragmentsRequestParameters, httpClient);
        }

        public Task<FragmentsList> GetArchiveFragmentsAsync(DateTime fromTime,
            DateTime toTime, DateTime requestTime)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var fetchedFragments = await _archiveFragmentsFetcher.FetchArchiveFragmentsAsync(fromTime, toTime);

                    var deserializer =
                        new ArchiveFragmentsDeserializer(fetchedFragments);
                    FragmentsList deserializedFragments = deserializer.Deserialize();
                    // When Deserialize returns null, this assignment throws, and the catch below
                    // supplies the empty list instead.
                    deserializedFragments.FragmentsRequestTime = requestTime;

                    return deserializedFragments;
                }
                catch (Exception)
                {
                    return new FragmentsList {FragmentsRequestTime = requestTime};
                }
            });
        }
    }
}
