/*
 * A fragment that holds the archive playback controls. NewInstance stores the connection params.
 * OnCreateView binds the buttons to the hosting activity through Listener and builds the timeline
 * presenter. The activity later calls OnArchiveRequested and SetPosition as playback moves.
 * SetPaused swaps the pause and play buttons and keeps _isPaused, so a recreated view shows the
 * same state. Times requested from the timeline or the date picker both go to the listener's
 * OnNewArchiveTimeRequested, while a picked speed goes out through SpeedChanged.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Common.Helpers;
using Core.Helpers.ArchiveTimeline.ArchiveFragments;
using Core.Helpers.ArchiveTimeline.Model;
using Core.Helpers.ArchiveTimeline.Presenter;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Views.ArchiveTimeline;
using static Localization.CustomLocalization;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Brirarel.Fragments
{
    /// <summary>
    /// Toolbar of archive playback for one camera: back to live, backward, pause and play, forward, screenshot, sound,
    /// the timeline of the camera's recordings and, in the options menu, the date and time and the speed pickers;
    /// sent to the activity as IArchiveCommandsListener (the speed through SpeedChanged).
    /// </summary>
    public class ArchiveToolbarFragment : ToolbarFragment
    {
        /// <summary>
        /// These bound the timeline's zoom: 5 minutes is 300,000 ms and 24 hours is 86,400,000 ms.
        /// </summary>
        private const double MinimumTimeScaleInMs = 5 * 60 * 1000;
        private const double MaximumTimeScaleInMs = 24 * 60 * 60 * 1000;

        /// <summary>
        /// This order must match the names in ShowSpeedPicker, because an index into one is used as
        /// an index into the other.
        /// </summary>
        private static readonly ArchiveSpeedValue[] Speeds =
        {
            ArchiveSpeedValue.Speed01, ArchiveSpeedValue.Speed02, ArchiveSpeedValue.Speed05, ArchiveSpeedValue.Speed1,
            ArchiveSpeedValue.Speed2, ArchiveSpeedValue.Speed5, ArchiveSpeedValue.Speed10, ArchiveSpeedValue.Speed20
        };

        private ArchiveConnectionParams _connectionParams;
        private TimelinePresenter _timelinePresenter;
        private View _playButton;
        /// <summary>
        /// The flag outlives the view, so a recreated view can restore the pause and play buttons.
        /// </summary>
        private bool _isPaused;

        public event Action<ArchiveSpeedValue> SpeedChanged;

        public Guid ChannelId => _connectionParams.Id;

        /// <summary>
        /// This is null when the fragment is detached or the activity does not implement the
        /// interface. Every command uses ?., so it is then dropped.
        /// </summary>
        private IArchiveCommandsListener Listener => Activity as IArchiveCommandsListener;

        public static ArchiveToolbarFragment NewInstance(ArchiveConnectionParams connectionParams)
        {
            return new ArchiveToolbarFragment {_connectionParams = connectionParams};
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Turns on the options menu that holds the date and time picker and the speed picker.
            SetHasOptionsMenu(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_archive_toolbar, container, false);
            ToolbarButtons[ToolbarButtonType.Realtime] = RealtimeToolbarFragment.Bind(view, Resource.Id.archive_toolbar_realtime, () => Listener?.OnSwitchToRealtime());
            ToolbarButtons[ToolbarButtonType.ArchiveBackward] = RealtimeToolbarFragment.Bind(view, Resource.Id.archive_toolbar_backward, () => Listener?.OnBackwardCommand());
            ToolbarButtons[ToolbarButtonType.ArchivePause] = RealtimeToolbarFragment.Bind(view, Resource.Id.archive_toolbar_pause, () =>
            {
                SetPaused(true);
                Listener?.OnPauseCommand();
            });
            // The play button is kept apart from ToolbarButtons so SetPaused can switch it. A tap
            // only notifies the listener, and the buttons swap back only through SetPaused(false),
            // as in OnArchiveRequested.
            _playButton = RealtimeToolbarFragment.Bind(view, Resource.Id.archive_toolbar_play, () => Listener?.OnPlayCommand());
            ToolbarButtons[ToolbarButtonType.ArchiveForward] = RealtimeToolbarFragment.Bind(view, Resource.Id.archive_toolbar_forward, () => Listener?.OnForwardCommand());
            ToolbarButtons[ToolbarButtonType.Screenshot] = RealtimeToolbarFragment.Bind(view, Resource.Id.archive_toolbar_screenshot, () => Listener?.OnScreenshotCommand());
            BindSoundButton(view, Resource.Id.archive_toolbar_sound, isEnabled => Listener?.OnToggleSoundCommand(isEnabled));
            // SetPaused returned early before the buttons existed, so the stored state is applied
            // to them here.
            SetPaused(_isPaused);

            var timeline = view.FindViewById<TimelineViewContainer>(Resource.Id.archive_toolbar_timeline);
            timeline.InitializeSubViews();
            var start = _connectionParams.StartTime;
            // The first visible window is the maximum span, centred on the start. A 12:00 start
            // shows 00:00 to 24:00 of that day.
            _timelinePresenter = new TimelinePresenter(timeline.TimelineView,
                new TimelineModel(MinimumTimeScaleInMs, MaximumTimeScaleInMs, start.AddMilliseconds(-MaximumTimeScaleInMs / 2), start.AddMilliseconds(MaximumTimeScaleInMs / 2)),
                new ArchiveFragmentsProvider(new ArchiveFragmentsRequestParameters(_connectionParams.ServerParams, _connectionParams.Id), new AndroidHttpClient()));
            _timelinePresenter.NewArchiveTimeRequested += time => Listener?.OnNewArchiveTimeRequested(time);
            // The timeline scrolls to the start (and loads its fragments) once it has its size.
            EventHandler onLayout = null;
            onLayout = (sender, args) =>
            {
                // GlobalLayout fires on every layout pass, so the handler removes itself and the
                // scroll happens once.
                view.ViewTreeObserver.GlobalLayout -= onLayout;
                _timelinePresenter.ScrollTimelineToTime(_connectionParams.StartTime);
            };
            view.ViewTreeObserver.GlobalLayout += onLayout;
            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.archive_menu, menu);
            menu.FindItem(Resource.Id.archive_menu_date_time).SetTitle(Strings.SelectionDateTime);
            menu.FindItem(Resource.Id.archive_menu_speed).SetTitle(Strings.SelectionSpeed);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.archive_menu_date_time)
                ShowDateTimePicker();
            else if (item.ItemId == Resource.Id.archive_menu_speed)
                ShowSpeedPicker();
            else
                return base.OnOptionsItemSelected(item);
            return true;
        }

        /// <summary>
        /// The archive is asked for again (a new time, speed or direction): playback runs, and the timeline follows it.
        /// </summary>
        public void OnArchiveRequested(ArchiveConnectionParams connectionParams)
        {
            // The new params replace the old ones, so later pickers start from the new time and
            // speed.
            _connectionParams = connectionParams;
            SetPaused(false);
            SetPosition(connectionParams.StartTime);
        }

        public void SetPosition(DateTime time)
        {
            // ?. allows calls before OnCreateView has built the presenter.
            _timelinePresenter?.SetPositionOfPositionIndicator(time);
        }

        private void SetPaused(bool isPaused)
        {
            _isPaused = isPaused;
            // Before the view exists only the flag is stored; OnCreateView applies it later.
            if (_playButton == null)
                return;
            ToolbarButtons[ToolbarButtonType.ArchivePause].Visibility = isPaused ? ViewStates.Gone : ViewStates.Visible;
            _playButton.Visibility = isPaused ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Date and time are picked in local time; the archive is asked for from that moment in UTC.
        /// </summary>
        private void ShowDateTimePicker()
        {
            var view = LayoutInflater.From(Activity).Inflate(Resource.Layout.dialog_archive_date_time, null);
            var datePicker = view.FindViewById<DatePicker>(Resource.Id.archive_date_picker);
            var timePicker = view.FindViewById<TimePicker>(Resource.Id.archive_time_picker);
            var current = _connectionParams.StartTime.ToLocalTime();
            // DatePicker months run from 0, so March goes in as 2. The same offset is added back
            // when the picked date is read.
            datePicker.UpdateDate(current.Year, current.Month - 1, current.Day);
            timePicker.Hour = current.Hour;
            timePicker.Minute = current.Minute;
            new AlertDialog.Builder(Activity)
                .SetTitle(Strings.SelectionDateTime)
                .SetView(view)
                .SetPositiveButton(Strings.Ok, (sender, args) =>
                {
                    // Seconds are zeroed. For example, 14:30 picked in a UTC+3 zone becomes 11:30
                    // UTC.
                    var time = new DateTime(datePicker.Year, datePicker.Month + 1, datePicker.DayOfMonth, timePicker.Hour, timePicker.Minute, 0, DateTimeKind.Local).ToUniversalTime();
                    // The timeline moves first, then the listener is asked for the archive from
                    // that moment.
                    _timelinePresenter.ScrollTimelineToTime(time);
                    Listener?.OnNewArchiveTimeRequested(time);
                })
                .SetNegativeButton(Strings.Cancel, (sender, args) => { })
                .Show();
        }

        private void ShowSpeedPicker()
        {
            var names = new[] {Strings.Speed01, Strings.Speed02, Strings.Speed05, Strings.Speed1, Strings.Speed2, Strings.Speed5, Strings.Speed10, Strings.Speed20};
            // IndexOf gives -1 when the current speed is not in Speeds, and then no item starts
            // checked.
            new AlertDialog.Builder(Activity)
                .SetTitle(Strings.SelectionSpeed)
                .SetSingleChoiceItems(names, Array.IndexOf(Speeds, _connectionParams.Speed), (sender, args) =>
                {
                    ((Dialog)sender).Dismiss();
                    // args.Which indexes the names, which share their order with Speeds.
                    SpeedChanged?.Invoke(Speeds[args.Which]);
                })
                .Show();
        }
    }
}
