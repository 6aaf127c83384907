/*
 * Watchdog that raises DelayIntervalExceeded when Update has not been called for longer than
 * maxDelay. Start launches a background loop that checks once per checkInterval. Stop cancels that
 * loop, and Start stops any earlier loop first. The event fires again on every check for as long
 * as updates stay missing, and its handlers run on a thread-pool thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Helpers.Logger;

namespace Core.Helpers.Util
{
	public class DelayChecker
	{
		private readonly TimeSpan _checkInterval;
		private readonly TimeSpan _maxDelay;
		private readonly ILogger _logger;
		private DateTime _lastCheckTime;
		private CancellationTokenSource _cancellationTokenSource;

		/// <summary>
		/// Событие называется так, потому что возможное не не только запаздывание данных, а сбой, например, горит загрузка процессора - таймер отрабатвает но данные не получаем
		/// </summary>
		public event Action DelayIntervalExceeded;

		public DelayChecker(TimeSpan checkInterval, TimeSpan maxDelay, ILogger logger)
		{
			_checkInterval = checkInterval;
			_maxDelay = maxDelay;
			_logger = logger;
        }

		/// <summary>
		/// Called whenever data arrives; it uses local time, as CheckDelay does.
		/// </summary>
		public void Update() { _lastCheckTime = DateTime.Now; }
		public void Start()
		{
			Stop();
			_lastCheckTime = DateTime.Now;
			_cancellationTokenSource = new CancellationTokenSource();
			var cancellationToken = _cancellationTokenSource.Token;
			// The token is read only between checks, and the delay itself is not cancellable. The
			// loop therefore ends up to one checkInterval after Stop.
			Task.Run(async () =>
					 {
                         try
                         {
                             while (!cancellationToken.IsCancellationRequested)
                             {
                                 CheckDelay();
                                 await Task.Delay(_checkInterval);
                             }
                         }
                         catch (Exception e)
                         {
                             _logger.LogError(e, "4525C06B-BEA1-4C93-9926-079ED7992C0C", "Error while checking delay", false);
                         }
                     }, cancellationToken);
		}

		public void Stop() { _cancellationTokenSource?.Cancel(); }

		private void CheckDelay()
		{
			// For example, with checkInterval 1 s and maxDelay 5 s, the first check more than 5 s
			// after the last Update fires the event, and it fires again each second after that.
			if (DateTime.Now - _lastCheckTime > _maxDelay)
			{
				DelayIntervalExceeded?.Invoke();
            }
		}
	}
}
