/*
 * Plays fullscreen video for the cameras of a view, or for all cameras when the view id extra
 * matches no view, with one pager page per camera. OnCreate builds the camera list in view-key
 * order and creates three parallel lists over it: a player view, a player controller and a display
 * presenter for each page, all indexed by the same camera index. FullscreenPresenter holds the
 * current camera, stream type and mode. Its VideoRequested event reaches OnVideoRequested, which
 * stops every player and starts only the current page's controller. Controller events return on
 * the UI thread and are dropped unless they come from the current page. OnResume asks the
 * presenter to play the current camera again, and OnPause stops all players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Common.Helpers;
using Core.Helpers.Servers;
using Brirarel.Fragments;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Presenters;
using Brirarel.Storage;
using Brirarel.UIControls.Adapters;
using Brirarel.UIControls.Dialogs;
using Brirarel.Util;
using Brirarel.Util.Extensions;
using Brirarel.VideoPlayer;
using Brirarel.Views;
using Brirarel.Views.VideoPlayer;
using Manager;
using static Localization.CustomLocalization;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Brirarel.Controllers
{
	/// <summary>
	/// Fullscreen video of a camera of a view: one page per camera of the view (all cameras without a view),
	/// each with its own player; paging switches the camera, a pinch zooms the page and blocks paging.
	/// </summary>
	[Activity(Label = "FullscreenActivity")]
	public partial class FullscreenActivity : AppCompatActivity, IFullscreenView, IRealtimeCommandsListener
	{
		/// <summary>
		/// Intent extra keys. When the archive timestamp key is present the screen opens in archive
		/// mode, and its value is read as a DateTime.ToBinary long.
		/// </summary>
		public const string ServerIdBundleKey = "ServerIdBundleKey";
		public const string CameraIdBundleKey = "CameraIdBundleKey";
		public const string ViewIdBundleKey = "ViewIdBundleKey";
		public const string ArchiveTimestampBundleKey = "ArchiveTimestampBundleKey";

		/// <summary>
		/// Maps the stored orientation preference to a screen orientation; any value other than 0,
		/// 1 or 2 falls back to Unspecified through GetValueOrDefault in OnCreate.
		/// </summary>
		private static readonly Dictionary<int, ScreenOrientation> Orientations = new Dictionary<int, ScreenOrientation>
		{
			{0, ScreenOrientation.Unspecified}, {1, ScreenOrientation.Portrait}, {2, ScreenOrientation.Landscape}
		};

		/// <summary>
		/// Order of the entries in the stream choice dialog, before they are filtered by
		/// availability.
		/// </summary>
		private static readonly StreamType[] StreamTypes = {StreamType.Primary, StreamType.Secondary, StreamType.Jpeg};

		private MultipleServersConfig _config;
		private FullscreenPresenter _presenter;
		/// <summary>
		/// Page i of _pages, _controllers and _displayPresenters all belong to camera i of the
		/// camera list built in OnCreate and held by the presenter.
		/// </summary>
		private List<VideoPlayerView> _pages;
		private List<VideoPlayerController> _controllers;
		private List<VideoDisplayPresenter> _displayPresenters;
		private FullscreenViewPagerAdapter _adapter;
		private DisablablePager _pager;
		private VideoPlayerViewTouchListener _touchListener;
		private RealtimeToolbarFragment _toolbar;
		private TextView _placeholder;
		private TextView _time;
		private Guid _serverId;
		/// <summary>
		/// False when the camera extra is missing, unparsable or not among the cameras. Then
		/// nothing plays on resume, the stream menu item is hidden and no page is made zoomable.
		/// </summary>
		private bool _isCameraFound;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (PreferencesHelper.HideStatusBar(this))
				Window.AddFlags(WindowManagerFlags.Fullscreen);
			RequestedOrientation = Orientations.GetValueOrDefault(PreferencesHelper.GetOrientation(this), ScreenOrientation.Unspecified);
			SetContentView(Resource.Layout.activity_fullscreen);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			_pager = FindViewById<DisablablePager>(Resource.Id.fullscreen_pager);
			_placeholder = FindViewById<TextView>(Resource.Id.fullscreen_placeholder);
			_time = FindViewById<TextView>(Resource.Id.fullscreen_time);

			// Parse failures are ignored here; whether anything plays depends on the camera lookup
			// further down.
			Guid.TryParse(Intent.GetStringExtra(ServerIdBundleKey), out _serverId);
			Guid.TryParse(Intent.GetStringExtra(CameraIdBundleKey), out var cameraId);
			_config = new ServersRepository().GetMultipleServersConfig();
			// Views are matched by comparing their id strings. A missing extra gives null, matches
			// nothing and leaves the view null, which selects every camera.
			var view = _config.GetViews().OfType<UserView>().FirstOrDefault(v => v.Id.ToString() == Intent.GetStringExtra(ViewIdBundleKey));
			var channels = _config.GetChannels().OfType<Camera>().ToList();
			// The same order as the presenter's camera list, so page i shows camera i.
			var cameras = view == null
				? channels
				: view.Dict.OrderBy(kvp => kvp.Key).Select(kvp => channels.FirstOrDefault(c => c.Id == kvp.Value)).Where(c => c != null).ToList();
			// -1 when the requested camera is not in the list.
			var cameraIndex = cameras.FindIndex(c => c.Id == cameraId);
			_isCameraFound = cameraIndex >= 0;

			var isArchive = Intent.HasExtra(ArchiveTimestampBundleKey);
			// In live mode the current UTC time stands in as the presenter's timestamp.
			var archiveTimestamp = isArchive ? DateTime.FromBinary(Intent.GetLongExtra(ArchiveTimestampBundleKey, 0)) : DateTime.UtcNow;
			// The presenter starts on the primary stream with the found index, which can be -1.
			_presenter = new FullscreenPresenter(this, _config, view, cameraIndex, archiveTimestamp, StreamType.Primary,
				isArchive ? VideoModeTypes.Archive : VideoModeTypes.Live, GetDecodableFormats(), PreferencesHelper.GetFullscreenFps(this));
			_presenter.VideoRequested += OnVideoRequested;

			// One touch listener serves every page; OnPageSelected points it at the page that is
			// shown.
			_touchListener = new VideoPlayerViewTouchListener(this, new GestureDetector(this, new VideoTapListener(this)));
			// All pages are created up front, one per camera, before any video is requested.
			_pages = cameras.Select(c => new VideoPlayerView(this)).ToList();
			_controllers = _pages.Select(p => new VideoPlayerController(p, p)).ToList();
			_displayPresenters = _pages.Select(p => new VideoDisplayPresenter(p)).ToList();
			for (var i = 0; i < _pages.Count; i++)
			{
				// Each lambda needs its own copy of the index. Capturing i directly would give
				// every handler the final value, _pages.Count.
				var page = i;
				_pages[i].SetOnTouchListener(_touchListener);
				// Handlers run on the UI thread. A page that is not current cannot change the
				// placeholder or the loading indicator, because OnPlayerStateChanged checks the
				// page.
				_controllers[i].PlayerStateChanged += (sender, state) => RunOnUiThread(() => OnPlayerStateChanged(page, state));
				_controllers[i].FrameReceived += (sender, time) => RunOnUiThread(() => { if (page == _presenter.CurrentCameraIndex) _presenter.OnFrameReceived(time); });
				// A decoding failure on the shown page makes the presenter step down the stream
				// quality; failures on other pages are ignored.
				_controllers[i].FailedToDecodeVideo += () => RunOnUiThread(() => { if (page == _presenter.CurrentCameraIndex) _presenter.ReduceVideoStreamQuality(); });
			}

			// Math.Max clamps an index of -1 to 0, so an unknown camera opens on the first page.
			_adapter = new FullscreenViewPagerAdapter(_pages) {CurrentPageIndex = Math.Max(0, cameraIndex)};
			_pager.Adapter = _adapter;
			// The adapter also decides whether swiping is allowed, which lets a zoomed page block
			// paging.
			_pager.PagingAvailabilityProvider = _adapter;
			// PageSelected is not subscribed yet, so this initial move does not reach
			// OnPageSelected; playback starts from OnResume instead.
			_pager.SetCurrentItem(_adapter.CurrentPageIndex, false);
			_pager.PageSelected += OnPageSelected;
			// Sets the zoomable view only when the camera was found; otherwise page 0 is shown
			// without a zoom target until a page is selected.
			if (_isCameraFound)
				_touchListener.SetZoomableView(_pages[cameraIndex].ZoomableView);

			_toolbar = new RealtimeToolbarFragment();
			SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fullscreen_toolbar_container, _toolbar).Commit();
			// Brings the time label and the PTZ toolbar in line with the presenter's starting
			// mode.
			SwitchVideoModeTo(_presenter.CurrentMode);
			InitializeArchiveMode();
			InitializePtzMode();
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Every resume requests the current camera again, because OnPause stops all players.
			if (_isCameraFound)
				_presenter.OnSwitchCamera(_presenter.CurrentCameraIndex);
		}

		protected override void OnPause()
		{
			// Players and the shared audio player stop before the base pause runs.
			StopPlayers();
			base.OnPause();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.fullscreen_menu, menu);
			menu.FindItem(Resource.Id.fullscreen_menu_stream).SetTitle(Strings.ChooseVideoStream);
			// Without a found camera there is no stream to choose, so the item is hidden.
			menu.FindItem(Resource.Id.fullscreen_menu_stream).SetVisible(_isCameraFound);
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId != Resource.Id.fullscreen_menu_stream)
				return base.OnOptionsItemSelected(item);

			// Only the types the presenter reports as available are offered. If the current type
			// is not among them, IndexOf gives -1 and no entry starts checked.
			var types = StreamTypes.Where(_presenter.IsStreamTypeAvailable).ToArray();
			new AlertDialog.Builder(this)
				.SetTitle(Strings.ChooseVideoStream)
				.SetSingleChoiceItems(types.Select(GetStreamName).ToArray(), Array.IndexOf(types, _presenter.CurrentStreamType), (sender, args) =>
				{
					((Dialog)sender).Dismiss();
					_presenter.OnChangeStreamType(types[args.Which]);
				})
				.Show();
			return true;
		}

		public void SwitchVideoModeTo(VideoModeTypes mode)
		{
			// The time label is shown only in archive mode, where SetTime fills it.
			_time.Visibility = mode == VideoModeTypes.Archive ? ViewStates.Visible : ViewStates.Gone;
			UpdatePtzToolbar();
		}

		public void ShowErrorDialog(string errorTitle, string errorDescription, bool critical)
		{
			new AlertDialog.Builder(this)
				.SetTitle(errorTitle)
				.SetMessage(errorDescription)
				.SetCancelable(!critical)
				.SetPositiveButton(Strings.Ok, (sender, args) =>
				{
					if (critical)
						Finish();
				})
				.Show();
		}

		public void SetTime(string timeValue)
		{
			_time.Text = timeValue;
		}

		public CustomSize GetScreenSize()
		{
			var size = this.GetDisplaySize();
			return new CustomSize(size.Width, size.Height);
		}

		public void OnShowPtzJoystickCommand()
		{
			_presenter.OnSwitchMode(VideoModeTypes.Ptz);
		}

		public void OnSwitchToArchive()
		{
			_presenter.OnSwitchMode(VideoModeTypes.Archive);
		}

		public Task ShowUserScenariosAsync()
		{
			// The server comes from this screen's intent and the camera from the presenter's
			// current selection.
			UserScenariosDialogFragment.NewInstance(_serverId, _presenter.CurrentCamera.Id).Show(SupportFragmentManager, nameof(UserScenariosDialogFragment));
			return Task.CompletedTask;
		}

		/// <summary>
		/// The stream is asked for again with or without sound; without it the server sends no audio parts.
		/// </summary>
		public void OnToggleSoundCommand(bool isSoundEnabled)
		{
			_presenter.CurrentAudioParams = new AudioPlayingParams(isSoundEnabled);
			// Calls the handler directly instead of through the event, restarting the current page
			// with the new audio settings and a fresh realtime check.
			OnVideoRequested(this, new VideoRequestedEventArgs(_presenter.GetConnectionParamsForCurrentCamera(), _presenter.IsRealtimeAllowed()));
		}

		/// <summary>
		/// H.264 and HEVC are offered only when hardware decoding is on in the settings and the device has a decoder.
		/// </summary>
		private HashSet<VideoStreamFormat> GetDecodableFormats()
		{
			// The codec preference is handed to the OS helper before the decoder check below runs.
			ApplicationManager.AndroidOsHelper.UseH264Video(PreferencesHelper.UseH264Codec(this));
			// MJPEG is always offered, so the set is never empty; H.264 and HEVC are added
			// together on a single check.
			var formats = new HashSet<VideoStreamFormat> {VideoStreamFormat.Mjpeg};
			if (new AndroidVideoStreamSelector(VideoStreamFormat.H264, VideoStreamFormat.Mjpeg).IsH264CodecContains())
				formats.UnionWith(new[] {VideoStreamFormat.H264, VideoStreamFormat.Hevc});
			return formats;
		}

		private void OnPageSelected(object sender, Android.Support.V4.View.ViewPager.PageSelectedEventArgs e)
		{
			// The adapter index is updated first, because the adapter answers the pager's paging
			// checks. The touch listener then moves to the new page, and only then does the
			// presenter switch camera.
			_adapter.CurrentPageIndex = e.Position;
			_touchListener.SetZoomableView(_pages[e.Position].ZoomableView);
			_presenter.OnSwitchCamera(e.Position);
		}

		private void OnVideoRequested(object sender, VideoRequestedEventArgs e)
		{
			// The page comes from the presenter and not from the sender, so whatever camera the
			// presenter holds as current is the one that plays.
			var page = _presenter.CurrentCameraIndex;
			var connectionParams = e.ChannelConnectionParams;
			var camera = _presenter.CurrentCamera;
			// All players stop before one starts, so at most one page streams at a time and any
			// audio stops.
			StopPlayers();
			_placeholder.Visibility = ViewStates.Gone;
			// The display presenter learns the stream format before playback, so it can prepare
			// the page's surface for it.
			_displayPresenters[page].OnSwitchVideoStreamFormat(connectionParams.VideoFormat);
			_pages[page].ShowLoadingIndicator();
			SupportActionBar.Title = camera.Name;
			SupportActionBar.Subtitle = GetStreamName(connectionParams.VideoStreamType);
			_toolbar.SetToolbarButtonsVisibility(new Dictionary<ToolbarButtonType, bool>
			{
				{ToolbarButtonType.Archive, _presenter.IsArchiveAllowed()},
				{ToolbarButtonType.Ptz, camera.IsPtzOn},
				{ToolbarButtonType.ShowUserScenarios, ((Server)_config.GetServerForChannel(camera.Id)).CanRunUserScenarios && camera.UserScenarios.Any()},
				{ToolbarButtonType.Screenshot, connectionParams.VideoParams.ScreenshotAvailable()}
			});
			_toolbar.SetSoundState(camera.IsSoundOn, connectionParams.IsSoundSupport);
			// Only the current page's controller is started.
			_controllers[page].Play(connectionParams, e.RealtimeAllowed, _presenter.IsArchiveAllowed());
		}

		private void OnPlayerStateChanged(int page, VideoPlayerState state)
		{
			// State changes from pages other than the shown one are ignored.
			if (page != _presenter.CurrentCameraIndex)
				return;

			// The loading indicator shows only while the player is waiting for frames.
			_pages[page].SetLoadingIndicatorVisibility(state == VideoPlayerState.WaitingForFrames);
			// Maps failure states to placeholder text. For example, NoAuthorization shows the
			// no-authorization message, and any other state such as WaitingForFrames gives null,
			// which hides the placeholder.
			var text = state == VideoPlayerState.NoConnection ? Strings.NoConnect
				: state == VideoPlayerState.NoAuthorization ? Strings.NoAuthorization
				: state == VideoPlayerState.NoArchiveFrames ? Strings.ArchiveEnded
				: null;
			_placeholder.Text = text;
			_placeholder.Visibility = text == null ? ViewStates.Gone : ViewStates.Visible;
		}

		private void StopPlayers()
		{
			// Every controller is stopped, not only the current one, and the shared audio player
			// too.
			_controllers.ForEach(controller => controller.Stop());
			ApplicationManager.AudioPlayerKeeper.StopPlayer();
		}

		private static string GetStreamName(StreamType type)
		{
			// Any type other than primary and secondary, Jpeg included, is shown as the mobile
			// stream.
			return type == StreamType.Primary ? Strings.MainStream : type == StreamType.Secondary ? Strings.AlternativeStream : Strings.MobileStream;
		}
	}
}
