using System;
using System.Net;
using Core.Network.WebClient;

namespace Brirarel.Network
{
    /// <summary>
    /// Adapts System.Net.WebClient to IWebClient, re-raising its completion event with the core
    /// event args type.
    /// </summary>
    public class AndroidWebClient : IWebClient
    {
        private System.Net.WebClient _webClient;
       
        public AndroidWebClient()
        {
            _webClient = new System.Net.WebClient();
            _webClient.DownloadStringCompleted += OnDownloadStringCompleted;
        }

        public event EventHandler<Core.Network.WebClient.DownloadStringCompletedEventArgs> DownloadStringCompleted;

        public void Cancel()
        {
            _webClient.CancelAsync();
        }

        public void DownloadString(string url)
        {
            var uri = new Uri(url);
            // A cancelled download ends later on its own client, which stays busy until then: the
            // next download goes on a new one.
            if (_webClient.IsBusy)
            {
                _webClient = new System.Net.WebClient();
                _webClient.DownloadStringCompleted += OnDownloadStringCompleted;
            }
            _webClient.DownloadStringAsync(uri);
        }

        private void OnDownloadStringCompleted(object sender, System.Net.DownloadStringCompletedEventArgs downloadStringCompletedEventArgs)
        {
            // Reading Result throws when the download was cancelled or failed, so such completions
            // reach subscribers with no result.
            var failed = downloadStringCompletedEventArgs.Cancelled || downloadStringCompletedEventArgs.Error != null;
            var args = new Core.Network.WebClient.DownloadStringCompletedEventArgs(downloadStringCompletedEventArgs.Cancelled, failed ? null : downloadStringCompletedEventArgs.Result);
            DownloadStringCompleted?.Invoke(this, args);
        }
    }
}
