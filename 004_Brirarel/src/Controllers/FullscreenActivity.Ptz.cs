using System;
using System.Drawing;
using System.Linq;
using Android;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Common.Helpers;
using Brirarel.Fragments;
using Brirarel.Interfaces;
using Brirarel.Util;
using Brirarel.Util.H264;
using Brirarel.Util.UIHelpers;
using static Localization.CustomLocalization;

namespace Brirarel.Controllers
{
	/// <summary>
	/// PTZ mode of the fullscreen screen (the PTZ toolbar over the realtime one, a tap on the video for move-to) and
	/// the screenshot of the current camera saved to the pictures folder once storage access is allowed.
	/// </summary>
	public partial class FullscreenActivity : IVideoDisplayTouchListener
	{
		private const int StoragePermissionRequestCode = 1;

		private PtzToolbarFragment _ptzToolbar;
		private DateTime _frameTime;

		public void OnSingleTap(Point tapPosition, Size videoDisplaySize)
		{
			_ptzToolbar?.OnSingleTap(tapPosition, videoDisplaySize);
		}

		public void OnScreenshotCommand()
		{
			if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.WriteExternalStorage) == Permission.Granted)
				SaveScreenshot();
			else
				ActivityCompat.RequestPermissions(this, new[] {Manifest.Permission.WriteExternalStorage}, StoragePermissionRequestCode);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			if (requestCode != StoragePermissionRequestCode)
				return;
			if (grantResults.All(result => result == Permission.Granted))
				SaveScreenshot();
			else
				ToastFactory.CreateToast(this, Strings.StoragePermissionDenied).Show();
		}

		private void InitializePtzMode()
		{
			_presenter.VideoRequested += (sender, e) => UpdatePtzToolbar();
			for (var i = 0; i < _controllers.Count; i++)
			{
				var page = i;
				_controllers[i].FrameReceived += (sender, time) => { if (page == _presenter.CurrentCameraIndex) _frameTime = time; };
			}
		}

		/// <summary>
		/// In PTZ mode a camera that allows it gets its own PTZ toolbar and the realtime toolbar is hidden (keeping its
		/// buttons' state); otherwise the realtime toolbar is back.
		/// </summary>
		private void UpdatePtzToolbar()
		{
			var isPtz = _presenter.CurrentMode == VideoModeTypes.Ptz && _presenter.CurrentCamera?.IsPtzOn == true;
			if (!isPtz && _ptzToolbar == null)
				return;

			var transaction = SupportFragmentManager.BeginTransaction();
			if (_ptzToolbar != null)
				transaction.Remove(_ptzToolbar);
			_ptzToolbar = isPtz ? PtzToolbarFragment.NewInstance(_presenter.GetConnectionParamsForCurrentCamera()) : null;
			if (isPtz)
				transaction.Hide(_toolbar).Add(Resource.Id.fullscreen_toolbar_container, _ptzToolbar);
			else
				transaction.Show(_toolbar);
			transaction.Commit();
		}

		/// <summary>
		/// One frame of the current camera at the playing size (in the archive at the last frame's time) is asked for
		/// and saved as JPEG with the camera's name.
		/// </summary>
		private async void SaveScreenshot()
		{
			var camera = _presenter.CurrentCamera;
			var connectionParams = _presenter.GetConnectionParamsForCurrentCamera();
			var size = connectionParams.VideoParams.FrameSize;
			var archiveTime = _presenter.CurrentMode == VideoModeTypes.Archive ? _frameTime : (DateTime?)null;
			var bitmap = await new H264ScreenshotMaker().MakeScreenshotAsync(connectionParams.ServerParams, camera.Id, size.Height, size.Width, archiveTime);
			await new BitmapSaver().SaveBitmapToStorageAsync(this, bitmap, camera.Name);
		}

		/// <summary>
		/// Single taps on a video page go to OnSingleTap with the page's size.
		/// </summary>
		private class VideoTapListener : GestureDetector.SimpleOnGestureListener
		{
			private readonly FullscreenActivity _activity;

			public VideoTapListener(FullscreenActivity activity)
			{
				_activity = activity;
			}

			public override bool OnSingleTapUp(MotionEvent e)
			{
				var page = _activity._pages[_activity._presenter.CurrentCameraIndex];
				_activity.OnSingleTap(new Point((int)e.GetX(), (int)e.GetY()), new Size(page.Width, page.Height));
				return false;
			}
		}
	}
}
