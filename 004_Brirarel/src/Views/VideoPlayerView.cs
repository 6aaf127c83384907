/*
 * One video page: an ImageView for MJPEG and a surface for decoded H264 or HEVC, stacked in a
 * ZoomableView, with an indeterminate progress bar on top. SwitchStreamFormatTo shows exactly one
 * of the two displays. ShowFrame and SetSize post their work to the UI thread because the player
 * calls them from other threads. SetSize fits the decoded video into the page and resets the zoom,
 * and both paths hide the loading indicator.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Common.Helpers;
using Brirarel.Interfaces;
using Brirarel.UIControls.Containers;
using Brirarel.Util;
using Brirarel.Views.VideoPlayer;

namespace Brirarel.Views
{
	/// <summary>
	/// One fullscreen page: the MJPEG picture and the decoder surface inside a zoomable container,
	/// with a loading indicator over them.
	/// </summary>
	public class VideoPlayerView : FrameLayout, IMjpegDisplay, IDecodedVideoDisplay, IVideoDisplayView
	{
		private readonly H264SurfaceView _surfaceView;
		private readonly ProgressBar _loadingIndicator;

		public VideoPlayerView(Context context) : base(context)
		{
			ZoomableView = new ZoomableView(context);
			MjpegDisplay = new ImageView(context);
			// The surface starts hidden, so the MJPEG image shows until a decoded format is
			// chosen.
			_surfaceView = new H264SurfaceView(context) { Visibility = ViewStates.Gone };
			ZoomableView.AddView(MjpegDisplay, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			ZoomableView.AddView(_surfaceView, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			// Both displays sit inside the zoomable container, so a pinch scales whichever one is
			// visible.
			AddView(ZoomableView, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			_loadingIndicator = new ProgressBar(context) { Indeterminate = true };
			// It is added after the container, so FrameLayout draws it above the video.
			AddView(_loadingIndicator, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Center));
		}

		public ZoomableView ZoomableView { get; }

		public ImageView MjpegDisplay { get; }

		public System.Drawing.Size MjpegFrameSize { get; set; }

		/// <summary>
		/// Zoom counts as active only above the minimum scale of 1.
		/// </summary>
		public bool IsZoomingActive => ZoomableView.Scale > ZoomableView.MinScale;

		public int DisplayWidth => Width;

		public int DisplayHeight => Height;

		public Surface Surface
		{
			get => _surfaceView.Surface;
			set => _surfaceView.Surface = value;
		}

		public void SetLoadingIndicatorVisibility(bool isVisible)
		{
			_loadingIndicator.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// Called from the player's timer thread; the frame is decoded off the UI thread.
		/// </summary>
		public void ShowFrame(RawFrame frame)
		{
			Post(() =>
			{
				SetLoadingIndicatorVisibility(false);
				// The decode task is started on the UI thread with the page size as it is at that
				// moment.
				new FullscreenDecodeBitmapAsyncTask(this, DisplayWidth, DisplayHeight).Execute(frame);
			});
		}

		/// <summary>
		/// Fits the decoded video into the page keeping its proportions.
		/// </summary>
		public void SetSize(int width, int height)
		{
			Post(() =>
			{
				// The call does nothing while the video or page size is unknown, for example
				// before the first layout.
				if (width <= 0 || height <= 0 || Width <= 0 || Height <= 0)
				{
					return;
				}

				// The smaller ratio fits the whole video. A 1080×1920 page with 1920×1080 video
				// gives min(0.5625, 1.78) = 0.5625, so the video is 1080×607.5.
				// SetInitialParameters then centres it vertically at (1920 − 607.5) / 2 and resets
				// Scale to 1.
				var scale = System.Math.Min((float)Width / width, (float)Height / height);
				ZoomableView.SetInitialParameters(Width, Height, width * scale, height * scale);
				SetLoadingIndicatorVisibility(false);
			});
		}

		public void SwitchStreamFormatTo(VideoStreamFormat format)
		{
			// H264 and Hevc both use the surface, and every other format shows the MJPEG image.
			var isDecoded = format == VideoStreamFormat.H264 || format == VideoStreamFormat.Hevc;
			_surfaceView.Visibility = isDecoded ? ViewStates.Visible : ViewStates.Gone;
			MjpegDisplay.Visibility = isDecoded ? ViewStates.Gone : ViewStates.Visible;
		}

		public void ShowLoadingIndicator()
		{
			SetLoadingIndicatorVisibility(true);
		}
	}
}
