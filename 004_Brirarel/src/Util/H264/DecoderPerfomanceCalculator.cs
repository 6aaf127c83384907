/*
 * Raises NotEnoughReources once rendering has stayed too slow for ten seconds; the first slow
 * sample starts the clock, and raising the event restarts it.
 */
using System;

namespace Brirarel.Util.H264
{
	public class DecoderPerfomanceCalculator
	{
		public Action NotEnoughReources;

		private DateTime _indicationTime;

		public DecoderPerfomanceCalculator()
		{
			_indicationTime = DateTime.MinValue;
		}

		public void UpdateStatistics(double avgFrameReceivingInterval, double avgFramesRenderingInterval)
		{
			if (IsNotEnoughResources(avgFrameReceivingInterval, avgFramesRenderingInterval))
			{
				if (_indicationTime == DateTime.MinValue)
				{
					_indicationTime = DateTime.UtcNow;
				}
				else
				{
					if ((DateTime.UtcNow - _indicationTime).TotalSeconds >= 10)
					{
						RaiseNotEnoughResourcesEvent();
					}
				}
			}
			else
			{
				// A fast sample ends the slow period, so the ten seconds must be slow throughout.
				_indicationTime = DateTime.MinValue;
			}
		}

		private bool IsNotEnoughResources(double avgFrameReceiveInterval, double avgFramesRenderingInterval)
		{
			// Example: frames received every 40 ms but rendered every 130 ms give 3.25 and count
			// as slow; 120 ms gives exactly 3 and does not.
			return avgFramesRenderingInterval / avgFrameReceiveInterval > 3;
		}

		private void RaiseNotEnoughResourcesEvent()
		{
			NotEnoughReources?.Invoke();

			_indicationTime = DateTime.MinValue;
		}
	}
}
