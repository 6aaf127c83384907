/*
 * Event data naming the camera reported as waiting for frames.
 */
using System;

namespace Brirarel.Models
{
	public class WaitingConnectionEventArgs
	{
		public Guid CameraId { get; set; }

		public WaitingConnectionEventArgs(Guid cameraId)
		{
			CameraId = cameraId;
		}
	}
}
