/*
 * Starts a string download by URL and reports it through the DownloadStringCompleted event.
 */
namespace Core.Network.WebClient
{
    public interface IWebClient
    {
        event System.EventHandler<DownloadStringCompletedEventArgs> DownloadStringCompleted;

        void Cancel();

        void DownloadString(string url);
    }
}
