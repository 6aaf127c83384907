/*
 * Event data naming the camera whose lost-connection timeout elapsed.
 */
using System;

namespace Brirarel.Models
{
	public class LostConnectionEventArgs
	{
		public Guid CameraId { get; set; }

		public LostConnectionEventArgs(Guid cameraId)
		{
			CameraId = cameraId;
		}
	}
}
