/*
 * Removes grid cells whose camera no longer exists, in two forms: for a Server, each view's
 * cell-to-camera Guid map is checked against ActiveChannels; for a Profile, its camera map is
 * checked against an IServer's camera ids. Both assign a new dictionary back instead of editing
 * the one being read.
 */
using System.Collections.Generic;
using System.Linq;
using Manager;

namespace Brirarel.Util.Extensions
{
	public static class ServerExtensions
	{
		public static void RemoveMissingCamerasFromGrids(this Server server)
		{
			var views = server.Views;
			if (views == null || !views.Any())
			{
				return;
			}

			var cameras = server.ActiveChannels;
			if (cameras == null)
			{
				return;
			}

			foreach (var view in views)
			{
				var viewDict = view.Dict;
				// Removals go to this copy while the lazy query enumerates the original, which
				// would throw if the original were changed during enumeration.
				var dict = new Dictionary<int, System.Guid>(view.Dict);

				var missingCameraIds = viewDict
					.Where(kvp => !cameras.Exists(camera => camera.Id == kvp.Value))
					.Select(kvp => kvp.Key);

				foreach (var missingCameraId in missingCameraIds)
				{
					dict.Remove(missingCameraId);
				}

				view.Dict = dict;
			}
		}

		/// <summary>
		/// Drops the profile's cells whose camera is not among the server's cameras.
		/// </summary>
		public static void RemoveMissingCamerasFromGrids(this Core.Helpers.Profiles.Profile profile, Core.Helpers.Helpers.IServer server)
		{
			var cameraIds = server.Cameras?.Select(camera => camera.CameraId).ToList();
			if (cameraIds == null)
			{
				return;
			}

			profile.Cameras = profile.Cameras.Where(kvp => cameraIds.Contains(kvp.Value)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
		}
	}
}
