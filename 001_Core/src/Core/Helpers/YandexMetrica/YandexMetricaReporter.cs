using System.Collections.Generic;

namespace Core.Helpers.YandexMetrica
{
    /// <summary>
    /// The app's usage analytics. The analytics service is outside the app, so the events are kept
    /// here in the order reported; nothing is sent. While IsEnabled is off events are dropped.
    /// </summary>
    public class YandexMetricaReporter
    {
        private readonly List<KeyValuePair<string, Dictionary<string, string>>> _events = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public bool IsEnabled { get; set; } = true;

        public IReadOnlyList<KeyValuePair<string, Dictionary<string, string>>> Events
        {
            get
            {
                lock (_events)
                {
                    return _events.ToArray();
                }
            }
        }

        public void ReportEvent(string eventName)
        {
            ReportEvent(eventName, new Dictionary<string, string>());
        }

        public void ReportEvent(string eventName, Dictionary<string, string> eventParams)
        {
            if (!IsEnabled)
                return;
            lock (_events)
            {
                _events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventParams));
            }
        }
    }
}
