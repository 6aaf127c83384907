/*
 * Downloads the archive fragment list for one channel and time range as a raw XML string. The
 * request URI is built from the server URL, the channel id, both times in a fixed invariant format
 * and the user type. Login and password go to IHttpClient separately, and the Active Directory
 * flag is set when UserType equals "ActiveDirectory".
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Core.Network;

namespace Core.Helpers.ArchiveTimeline.ArchiveFragments
{
    public class ArchiveFragmentsFetcher
    {
        /// <summary>
        /// With invariant culture, day and month always get two digits, so day 5 prints as 05,
        /// while H gives the hour without padding, so 9 prints as 9; milliseconds always take three
        /// digits.
        /// </summary>
        private const string DateTimeFormat = "dd.MM.yyyy H:mm:ss.fff";

        private readonly ArchiveFragmentsRequestParameters _archiveFragmentsRequestParameters;
        private readonly IHttpClient _httpClient;

        public ArchiveFragmentsFetcher(
            ArchiveFragmentsRequestParameters archiveFragmentsRequestParameters, IHttpClient httpClient)
        {
            _archiveFragmentsRequestParameters = archiveFragmentsRequestParameters;
            _httpClient = httpClient;
        }

        public Task<string> FetchArchiveFragmentsAsync(DateTime fromTime, DateTime toTime)
        {
            // Runs on the thread pool, so URI building and the request start off the caller's
            // thread; the task carries the response string or the request's exception.
            return Task.Run(async () =>
            {
                string archiveFragmentsRequestUri = CreateArchiveFragmentsRequestUri(fromTime, toTime);

                string userName = _archiveFragmentsRequestParameters.Login;
                string password = _archiveFragmentsRequestParameters.Password;
                // String == is an ordinal, case-sensitive comparison, so any other spelling counts
                // as not Active Directory.
                bool isActiveDirectoryUser =
                    _archiveFragmentsRequestParameters.UserType == "ActiveDirectory";

                return await _httpClient.GetStringAsync(archiveFragmentsRequestUri, userName, password,
                    isActiveDirectoryUser, MimeType.XmlApplicationOctetStream);
            });
        }

        private string CreateArchiveFragmentsRequestUri(DateTime fromTime, DateTime toTime)
        {
            string serverUrl = _archiveFragmentsRequestParameters.ServerUrl;
            var channelId = _archiveFragmentsRequestParameters.ChannelId;
            string from = fromTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            string to = toTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            string userType = _archiveFragmentsRequestParameters.UserType;

            // Values are joined as formatted with no escaping applied here, and a slash is added
            // after ServerUrl.
            return string.Format("{0}/archivefragments?channelid={1}&fromtime={2}&totime={3}&usertype={4}",
                serverUrl, channelId, from, to, userType);
        }
    }
}
