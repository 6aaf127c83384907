using Core.Helpers.Net;
using Core.Helpers.Rebranding;
using Core.Helpers.YandexMetrica;

namespace Core.Helpers
{
    /// <summary>
    /// Services shared by the whole app: the HTTP client for streams and the cloud, the brand and
    /// the analytics reporter.
    /// </summary>
    public static class SharedLogic
    {
        public static McHttpClient HttpClient { get; } = new McHttpClient();

        public static IRebranding Rebranding { get; } = new BrirarelRebranding();

        public static YandexMetricaReporter YandexMetricaReporter { get; } = new YandexMetricaReporter();
    }
}
