/*
 * Watches one stream for silence. After Start, a System.Threading timer checks right away and then
 * every second how long ago LastReceivedFrameTime was. It raises WaitingForConnection after 8
 * seconds and ConnectionLost after 20.
 */
using System;
using System.Threading;

namespace Brirarel.Models
{
    public class NoConnectionChecker
    {
        private Timer _timer;
        private static readonly TimeSpan WaitConnectionTimeout = TimeSpan.FromSeconds(8);
        private static readonly TimeSpan LostConnectionTimeout = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Starting at MaxValue makes the delay negative, so nothing fires until a frame time is
        /// set.
        /// </summary>
        public DateTime LastReceivedFrameTime { get; set; } = DateTime.MaxValue;

        public event EventHandler WaitingForConnection;

        public event EventHandler ConnectionLost;

        public void Start()
        {
            // ??= stops repeated Start calls from creating a second timer; after Stop clears it,
            // Start makes a new one.
            _timer ??= new Timer(state =>
            {
                CheckDelayAndRaiseNoConnectionEventIfNeed();
            }, null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1));
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private void CheckDelayAndRaiseNoConnectionEventIfNeed()
        {
            // Uses local DateTime.Now, so frame times must be local. Example: 12 s raises waiting
            // and 25 s raises lost, repeated every second.
            var delay = DateTime.Now - LastReceivedFrameTime;
            if (delay > WaitConnectionTimeout)
            {
                if (delay > LostConnectionTimeout)
                {
                    RaiseConnectionLost();
                }
                else
                {
                    RaiseWaitingForConnection();
                }
            }
        }

        private void RaiseWaitingForConnection()
        {
            WaitingForConnection?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }
    }
}
