using System;
using Common.Helpers;
using Brirarel.Fragments;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Util.Extensions;

namespace Brirarel.Controllers
{
	/// <summary>
	/// Archive mode of the fullscreen screen: the archive toolbar with its timeline sends the playback commands to the
	/// presenter; in the other modes the realtime toolbar is back.
	/// </summary>
	public partial class FullscreenActivity : IArchiveCommandsListener
	{
		private ArchiveToolbarFragment _archiveToolbar;

		public void OnForwardCommand()
		{
			_presenter.OnForwardCommand();
		}

		public void OnBackwardCommand()
		{
			_presenter.OnBackwardCommand();
		}

		/// <summary>
		/// The presenter only marks the pause; the player stops here, and forward or backward asks again from the last frame.
		/// </summary>
		public void OnPauseCommand()
		{
			_presenter.OnPauseCommand();
			StopPlayers();
		}

		public void OnPlayCommand()
		{
			if (_presenter.CurrentArchiveParams.IsArchiveForward)
				_presenter.OnForwardCommand();
			else
				_presenter.OnBackwardCommand();
		}

		public void OnSwitchToRealtime()
		{
			_presenter.OnSwitchMode(VideoModeTypes.Live);
		}

		public void OnNewArchiveTimeRequested(DateTime dateTime)
		{
			_presenter.OnArchiveDateChanged(dateTime);
		}

		/// <summary>
		/// The toolbars follow the presenter's video requests and the timeline the current page's frames.
		/// </summary>
		private void InitializeArchiveMode()
		{
			_presenter.VideoRequested += OnArchiveVideoRequested;
			for (var i = 0; i < _controllers.Count; i++)
			{
				var page = i;
				_controllers[i].FrameReceived += (sender, time) => RunOnUiThread(() => { if (page == _presenter.CurrentCameraIndex) _archiveToolbar?.SetPosition(time); });
			}
		}

		/// <summary>
		/// An archive request shows the archive toolbar of its camera (a new one for another camera: each timeline
		/// shows one camera's recordings); any other request brings the realtime toolbar back.
		/// </summary>
		private void OnArchiveVideoRequested(object sender, VideoRequestedEventArgs e)
		{
			if (!(e.ChannelConnectionParams is ArchiveConnectionParams connectionParams))
			{
				if (_archiveToolbar != null)
					SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fullscreen_toolbar_container, _toolbar).Commit();
				_archiveToolbar = null;
				return;
			}

			if (_archiveToolbar?.ChannelId != connectionParams.Id)
			{
				_archiveToolbar = ArchiveToolbarFragment.NewInstance(connectionParams);
				_archiveToolbar.SpeedChanged += _presenter.OnArchiveSpeedChanged;
				SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fullscreen_toolbar_container, _archiveToolbar).Commit();
			}
			_archiveToolbar.OnArchiveRequested(connectionParams);
			_archiveToolbar.SetToolbarButtonVisibility(ToolbarButtonType.Screenshot, connectionParams.VideoParams.ScreenshotAvailable());
			_archiveToolbar.SetSoundState(_presenter.CurrentCamera.IsSoundOn, connectionParams.IsSoundSupport);
		}
	}
}
