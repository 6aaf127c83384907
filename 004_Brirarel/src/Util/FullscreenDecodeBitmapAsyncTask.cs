/*
 * Decodes one raw frame into a bitmap off the UI thread and shows it in a video player's MJPEG
 * image view, recording the frame size. The view is held through a weak reference, so a pending
 * decode does not keep the player alive. A cancelled task, a collected view, or a hidden display
 * means the frame is not shown.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Common.Helpers;
using Brirarel.Views;

namespace Brirarel.Util
{
	public class FullscreenDecodeBitmapAsyncTask : AsyncTask<RawFrame, Java.Lang.Void, Bitmap>
	{
		private readonly int _width;
		private readonly int _height;
		private readonly WeakReference<VideoPlayerView> _videoPlayerViewWeakReference;

		public FullscreenDecodeBitmapAsyncTask(VideoPlayerView display, int width, int height)
		{
			_width = width;
			_height = height;
			_videoPlayerViewWeakReference = new WeakReference<VideoPlayerView>(display);
		}

		protected override Bitmap RunInBackground(params RawFrame[] @params)
		{
			try
			{
				// Only the first frame passed in is decoded. A decode error yields null, and
				// OnPostExecute ignores it.
				return BitmapHelper.DecodeBitmapFromArray(@params[0].Data);
			}
			catch (Exception)
			{
				return null;
			}
		}

		protected override void OnPostExecute(Bitmap result)
		{
			try
			{
				if (IsCancelled)
				{
					result?.Dispose();
					result = null;
				}

				if (_videoPlayerViewWeakReference == null || result == null)
				{
					return;
				}

				if (_videoPlayerViewWeakReference.TryGetTarget(out var view) && view.MjpegDisplay.Visibility == ViewStates.Visible)
				{
					view.MjpegDisplay.SetImageBitmap(result);
					view.MjpegFrameSize = new System.Drawing.Size(result.Width, result.Height);
				}
                
				result.Dispose();
			}
			catch (Exception)
			{
			}
		}
	}
}
