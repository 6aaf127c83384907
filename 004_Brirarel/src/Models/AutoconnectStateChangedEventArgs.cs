/*
 * Event data carrying whether the app should connect automatically when it launches.
 */
using System;

namespace Brirarel.Models
{
	public class AutoconnectStateChangedEventArgs : EventArgs
	{
		public AutoconnectStateChangedEventArgs(bool autoconnectOnAppLaunch)
		{
			AutoconnectOnAppLaunch = autoconnectOnAppLaunch;
		}

		public bool AutoconnectOnAppLaunch { get; set; }
	}
}
