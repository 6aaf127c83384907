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
        private readonly System.Net.WebClient _webClient;
       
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
            _webClient.DownloadStringAsync(uri);
        }

        private void OnDownloadStringCompleted(object sender, System.Net.DownloadStringCompletedEventArgs downloadStringCompletedEventArgs)
        {
            // Reading Result throws when the download was cancelled or failed, so such completions
            // raise from here instead of reaching subscribers.
            var args = new Core.Network.WebClient.DownloadStringCompletedEventArgs(downloadStringCompletedEventArgs.Cancelled, downloadStringCompletedEventArgs.Result);
            DownloadStringCompleted?.Invoke(this, args);
        }
    }
}
