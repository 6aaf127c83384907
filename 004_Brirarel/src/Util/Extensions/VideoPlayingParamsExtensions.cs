/*
 * Reports screenshots as available only for MJPEG, H.264 and HEVC streams; any other format gives
 * false.
 */
using Common.Helpers;

namespace Brirarel.Util.Extensions
{
	public static class VideoPlayingParamsExtensions
	{
		public static bool ScreenshotAvailable(this VideoPlayingParams videoPlayingParams)
		{
			return videoPlayingParams.VideoFormat == VideoStreamFormat.MJpeg
				   || videoPlayingParams.VideoFormat == VideoStreamFormat.H264
				   || videoPlayingParams.VideoFormat == VideoStreamFormat.Hevc;
		}
	}
}
