/*
 * Decodes a batch of raw frames into bitmaps sized to the matching multipicture cells, then draws
 * each bitmap into every cell showing that camera. The background step returns a Java ArrayList of
 * BitmapWrapper objects so the result can cross the AsyncTask boundary. The UI step shows the
 * bitmaps and then disposes them. The view is held weakly. A collected view or any decode error
 * produces null, which the UI step ignores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Common.Helpers;
using Brirarel.Util.UIHelpers;
using Brirarel.Views.Multipicture;
using Manager;

namespace Brirarel.Util
{
	public class MultipictureDecodeBitmapAsyncTask : AsyncTask<RawFrame, Java.Lang.Void, Java.Util.ArrayList>
	{
		private readonly WeakReference<MultipictureView> _multipictureViewWeakReference;

		public MultipictureDecodeBitmapAsyncTask(MultipictureView multipicture)
		{
			_multipictureViewWeakReference = new WeakReference<MultipictureView>(multipicture);
		}

		protected override Java.Util.ArrayList RunInBackground(params RawFrame[] @params)
		{
			try
			{
				if (!_multipictureViewWeakReference.TryGetTarget(out var multipictureView))
				{
					return null;
				}

				var result = new List<BitmapWrapper>();
				var cells = multipictureView.GetCells();
				foreach (var rawFrame in @params)
				{
					var cameraId = rawFrame.CameraId;
					// First throws when no cell shows the frame's camera, and that turns the whole
					// batch into null. The first matching cell sets the decode size.
					var cell = cells.First(multipictureCell => multipictureCell.CameraId == cameraId);
					var bitmap = BitmapHelper.DecodeBitmapFromArray(rawFrame.Data, cell.Width, cell.Height);
					result.Add(new BitmapWrapper{CameraId = cameraId, Bitmap = bitmap});
				}

				return new Java.Util.ArrayList(result);
			}
			catch (Exception)
			{
				return null;
			}
		}

		protected override void OnPostExecute(Java.Util.ArrayList result)
		{
			try
			{
				if (IsCancelled)
				{
					ReleaseBitmaps(result);
				}

				if (_multipictureViewWeakReference == null || result == null)
				{
					return;
				}

				if (_multipictureViewWeakReference.TryGetTarget(out var view))
				{
					var cells = view.GetCells();
					for (var i = 0; i < result.Size(); i++)
					{
						if (!(result.Get(i) is BitmapWrapper bitmapWrapper))
						{
							continue;
						}

						if (bitmapWrapper.Bitmap == null)
						{
							continue;
						}

						var cameraId = bitmapWrapper.CameraId;
						// One camera can occupy several cells, so the same bitmap is shown in each
						// of them.
						foreach (var multipictureCell in cells.Where(multipictureCell => multipictureCell.CameraId == cameraId))
						{
							multipictureCell.ShowFrame(bitmapWrapper.Bitmap);
						}
					}
				}

				// Every bitmap in the batch is released after display, including ones skipped
				// above.
				ReleaseBitmaps(result);
			}
			catch (Exception)
			{
			}
		}

		private void ReleaseBitmaps(Java.Util.ArrayList bitmaps)
		{
			for (var i = 0; i < bitmaps.Size(); i++)
			{
				(bitmaps.Get(i) as BitmapWrapper)?.Bitmap?.Dispose();
			}
		}
	}
}
