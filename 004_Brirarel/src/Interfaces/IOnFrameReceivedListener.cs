/*
 * Receives the timestamp of a frame when it arrives.
 */
using System;

namespace Brirarel.Interfaces
{
	public interface IOnFrameReceivedListener
	{
		void OnFrameReceived(DateTime timeStamp);
	}
}
