/*
 * Carries a string download's outcome to subscribers: whether it was cancelled, and the text
 * received.
 */
namespace Core.Network.WebClient
{
    public class DownloadStringCompletedEventArgs
    {
        public DownloadStringCompletedEventArgs(bool cancelled, string result)
        {
            Cancelled = cancelled;
            Result = result;
        }

        public bool Cancelled { get; }

        public string Result { get; }
    }
}
