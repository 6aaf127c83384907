/*
 * Hosts the timeline strip in a horizontal scroll view and converts between screen positions and
 * times for its listeners. FromTime and ToTime live on the strip, so both views share one linear
 * mapping over 7000 pixels. Each touch first passes a pinch detector: a pinch reports its running
 * scale factor and focus, a long press drags the position indicator and a time label until
 * release, and scrolling refreshes the date labels and reports a plain scroll or an edge. The
 * strip and indicator are found in OnFinishInflate; the text views and loading indicator must be
 * assigned before scrolling or long presses.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Core.Helpers.ArchiveTimeline.ArchiveFragments;
using Core.Helpers.ArchiveTimeline.Model;
using Core.Helpers.ArchiveTimeline.View;
using Core.Helpers.Logger;
using Manager;

namespace Brirarel.Views.ArchiveTimeline
{
    public class TimelineView : HorizontalScrollView, ITimelineView, ScaleGestureDetector.IOnScaleGestureListener
    {
        private const string DateFormat = "dd MMM";

        private TimelineStripView _timelineStrip;
        private PositionIndicatorView _positionIndicator;
        
        /// <summary>
        /// Product of every scale step since the pinch began; reset to 1 when it ends.
        /// </summary>
        private float _scaleFactor = 1f;
        private ScaleGestureDetector _scaleDetector;
        private bool _scaleGestureStarted;
        private bool _longPressBegan;

        /// <summary>
        /// The pinch focus in strip coordinates, fixed when the gesture begins.
        /// </summary>
        private float _pinchGestureInitialPosition;

        public event Action<DateTime> Tapped;
        public event Action OnScrolled;
        public event Action LongPressBegan;
        public event Action<DateTime> LongPressEnded;
        public event Action PinchGestureEnded;
        public event EventHandler<PinchGestureEventArgs> PinchGestureRecognized;
        public event EventHandler<TimelineScrolledToBorderEventArgs> TimelineScrolledToBorder;

        public TimelineView(Context context) : base(context)
        {
            Initialize();
        }

        public TimelineView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TimelineView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public DateTime FromTime
        {
            get => _timelineStrip.FromTime;
            set => _timelineStrip.FromTime = value;
        }

        public DateTime ToTime
        {
            get => _timelineStrip.ToTime;
            set => _timelineStrip.ToTime = value;
        }

        public TimeSpan TimeScale => ToTime - FromTime;

        /// <summary>
        /// Must equal the strip's StripWidth so positions computed here match what the strip draws.
        /// </summary>
        public double WidthInPixels { get; } = 7000;

        public ProgressBar LoadingIndicator { get; set; }
        
        public TextView TimeTextView { get; set; }

        public TextView CurrentDateTextView { get; set; }

        public TextView NextDateTextView { get; set; }

        public TextView PreviousDateTextView { get; set; }

        public bool IsPositionIndicatorGoneFromScreen()
        {
            var position = _positionIndicator.GetX();
            // The indicator's X is a strip position and is compared with the visible range ScrollX
            // to ScrollX + Width; during a pinch it is never reported as gone.
            return !_scaleGestureStarted && (position < ScrollX || position > ScrollX + Width);
        }

        public void ShowFragments(List<ArchiveFragment> fragments)
        {
            _timelineStrip.Fragments = fragments;
            _timelineStrip.Invalidate();
        }

        public void ScrollToPosition(DateTime time, bool toCenter = true)
        {
            // Example: with a 24-hour range, a time 6 hours after FromTime maps to 1750, and
            // centring it in a 1080-pixel-wide view scrolls to 1210.
            var centralTimeLabelStartingPositionForTimeScale = GetPositionForTime(time);

            var resultScrollPosition = toCenter ? centralTimeLabelStartingPositionForTimeScale - Width / 2f : 
                centralTimeLabelStartingPositionForTimeScale;

            ScrollX = (int) resultScrollPosition;
            UpdateDateLabels();
        }

        public void UpdateTimeBorders(DateTime fromTime, DateTime toTime)
        {
            FromTime = fromTime;
            ToTime = toTime;
            _timelineStrip.Invalidate();
        }

        public void UpdatePositionIndicator(DateTime time)
        {
            // During a long press the finger places the indicator, so updates from playback are
            // ignored until the press ends.
            if (_longPressBegan)
                return;
            var position = GetPositionForTime(time);
            // Half the indicator's width is subtracted so its middle sits on the time.
            _positionIndicator.SetX((float)(position - _positionIndicator.Width / 2));
        }

        public void ChangeLoadingIndicatorState(LoadingIndicatorState state)
        {
            LoadingIndicator.Visibility = state == LoadingIndicatorState.NotShowing
                ? ViewStates.Invisible 
                : ViewStates.Visible;
        }

        public void ChangeVisibility(bool visible)
        {
            Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
        }

        public DateTime GetCurrentPosition()
        {
            var position = _positionIndicator.GetX();
            return GetTimeForPosition(position);
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            try
            {
                if (_longPressBegan)
                {
                    // Touch x is relative to the visible part; adding ScrollX gives the strip
                    // position for the indicator, while the time label is placed on screen.
                    var x = e.GetX(0) + ScrollX;
                    _positionIndicator.SetX(x - _positionIndicator.Width / 2);
                    UpdateTimeLabel(e.GetX(0));
                    // The event goes straight to the strip, bypassing the scroll view's dispatch,
                    // so the view does not scroll while dragging and the strip catches the release
                    // that ends the long press.
                    return _timelineStrip.OnTouchEvent(e);
                }

                // The scale detector sees every event; while a pinch runs its result is returned
                // and base dispatch is skipped, so the view does not scroll during the pinch.
                var detectorHandled = _scaleDetector.OnTouchEvent(e);
                return _scaleGestureStarted ? detectorHandled : base.DispatchTouchEvent(e);
            }
            catch (Exception ex)
            {
                // Any exception in touch handling is logged to the Android log and the application
                // log, and the event is reported as not handled.
                Android.Util.Log.Debug(nameof(TimelineView), ex.Message);
                ApplicationManager.Log.LogError(ex, "CRASH_CLIENT_HASH",
            "Обработка жеста", false);
                return false;
            }
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            // The layout must contain both ids as children; the strip's events are subscribed once
            // here.
            _timelineStrip = FindViewById<TimelineStripView>(Resource.Id.TimelineStrip);
            _positionIndicator = FindViewById<PositionIndicatorView>(Resource.Id.positionIndicator);
            _timelineStrip.Tapped += TimelineStripOnTapped;
            _timelineStrip.LongPressEnded += TimelineStripOnLongPressEnded;
            _timelineStrip.LongPressBegan += TimelineStripOnLongPressBegan;
        }

        public bool OnScale(ScaleGestureDetector detector)
        {
            // Example: steps of 1.1 then 1.2 leave a factor of 1.32, and that cumulative value is
            // what listeners receive.
            _scaleFactor *= detector.ScaleFactor;
            // Moves the strip's central label to the pinch focus, so its labels spread from there
            // on its next draw.
            SetCentralTimeLabelPosition(_pinchGestureInitialPosition);
            RaiseScaleGestureRecognized(_scaleFactor, _pinchGestureInitialPosition);
            return true;
        }

        public bool OnScaleBegin(ScaleGestureDetector detector)
        {
            _pinchGestureInitialPosition = detector.FocusX + ScrollX;
            _scaleGestureStarted = true;
            return true;
        }

        public void OnScaleEnd(ScaleGestureDetector detector)
        {
            _scaleGestureStarted = false;
            _scaleFactor = 1;
            RaiseScaleGestureEnded();
        }

        private void UpdateTimeLabel(float position)
        {
            // ScrollX is added only for the time lookup; the label itself is centred on the finger
            // in screen coordinates, and "T" is the culture's long time pattern.
            var time = GetTimeForPosition(position + ScrollX);
            time = time.ToLocalTime();
            var timeAsString = time.ToString("T");
            TimeTextView.SetX(position - TimeTextView.Width / 2f);
            TimeTextView.Text = timeAsString;
        }

        private void Initialize()
        {
            _scaleDetector = new ScaleGestureDetector(Context, this);
            // The tree observer's ScrollChanged drives the date labels and the scroll and edge
            // events.
            ViewTreeObserver.ScrollChanged += OnScrollChanged;
        }

        private void SetCentralTimeLabelPosition(double position)
        {
            _timelineStrip.CentralTimeLabelPosition = position;
        }

        private double GetPositionForTime(DateTime time)
        {
            return (time - FromTime).TotalMilliseconds * (1 / MillisecondsPerPixel(TimeScale.TotalMilliseconds));
        }
        private void TimelineStripOnLongPressBegan()
        {
            TimeTextView.Visibility = ViewStates.Visible;
            _longPressBegan = true;
            RaiseLongPressBegan();
        }

        private void TimelineStripOnLongPressEnded(float x)
        {
            _longPressBegan = false;
            TimeTextView.Visibility = ViewStates.Invisible;
            // The long-press release reached the strip untranslated, so x is a screen position and
            // ScrollX is added.
            var position = GetTimeForPosition(x + ScrollX);
            RaiseLongPressEnded(position);
        }

        private void TimelineStripOnTapped(float x)
        {
            // Taps reach the strip through normal dispatch, which already offsets for the scroll,
            // so x is a strip position and no ScrollX is added.
            var position = GetTimeForPosition(x);
            RaiseOnTapped(position);
        }

        private void OnScrollChanged(object sender, EventArgs eventArgs)
        {
            UpdateDateLabels();
            // The time sent with an edge event is the one at the left edge of the visible part.
            var currentTime = GetTimeForPosition(ScrollX);
            ScrollDirection direction;
            if (IsScrolledToBorder(out direction))
            {
                RaiseTimelineScrolledToBorder(direction, currentTime);
            }
            else
            {
                RaiseViewScrolled();
            }
        }

        private void UpdateDateLabels()
        {
            // The current date is taken at the middle of the visible part.
            var position = ScrollX + Width / 2;
            var time = GetTimeForPosition(position);
            var localTime = time.ToLocalTime();
            var timeAsString = localTime.ToString(DateFormat);
            CurrentDateTextView.Text = timeAsString;

            var nowUtc = DateTime.UtcNow;
            var now = nowUtc.ToLocalTime();
            // This is the negated UTC offset, so local midnight plus it gives that midnight in
            // UTC: 00:00 local at UTC+3 becomes 21:00 of the day before.
            double offsetInHours = (nowUtc - now).TotalHours;

            var dayStartDateTime = new DateTime(localTime.Year, localTime.Month, localTime.Day, 0, 0, 0);
            var dayStartPosition = GetPositionForTime(dayStartDateTime.AddHours(offsetInHours));
            // The previous-date label marks the start of the centre day; it is shown only when
            // that point lies on the strip and the label is not wholly past the view's left edge.
            if (dayStartPosition > 0 && 
                dayStartPosition + PreviousDateTextView.Width > ScrollX)
            {
                // Subtracting ScrollX turns the strip position into a screen position, and half
                // the label width centres it on the midnight.
                PreviousDateTextView.SetX((float) (dayStartPosition - ScrollX - PreviousDateTextView.Width / 2));
                // It shows the day before the centre date, the day that ends at this midnight.
                PreviousDateTextView.Text = localTime.AddDays(-1).ToString(DateFormat);
                PreviousDateTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                PreviousDateTextView.Visibility = ViewStates.Invisible;
            }

            var nextDayStartDateTime = new DateTime(localTime.Year, localTime.Month, localTime.Day, 0, 0, 0);
            nextDayStartDateTime = nextDayStartDateTime.AddDays(1);
            var nextDayStartPosition = GetPositionForTime(nextDayStartDateTime.AddHours(offsetInHours));
            // The next-date label is shown when the next midnight lies on the strip and before the
            // view's right edge plus the previous label's width.
            if (nextDayStartPosition < WidthInPixels &&
                ScrollX + Width + PreviousDateTextView.Width > nextDayStartPosition)
            {
                // Rearranged, this is nextDayStartPosition - ScrollX - NextDateTextView.Width / 2,
                // the same centring as the previous label.
                NextDateTextView.SetX((float)(Width - NextDateTextView.Width / 2 -
                                               (ScrollX + Width - nextDayStartPosition)));
                NextDateTextView.Text = localTime.AddDays(1).ToString(DateFormat);
                NextDateTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                NextDateTextView.Visibility = ViewStates.Invisible;
            }
        }

        private DateTime GetTimeForPosition(double position)
        {
            // Example: with a 24-hour range, position 3500 gives FromTime plus 12 hours.
            var timeInMilliseconds = position * MillisecondsPerPixel(TimeScale.TotalMilliseconds);
            return FromTime.AddMilliseconds(timeInMilliseconds);
        }

        private bool IsScrolledToBorder(out ScrollDirection direction)
        {
            var scroll = ScrollX;
            direction = ScrollDirection.TimescaleBorderMin;
            // Example: in a 1080-pixel-wide view the left edge is hit at ScrollX 0 or below and
            // the right at 5920 or above; direction stays TimescaleBorderMin unless the right edge
            // is hit.
            if (scroll <= 0)
                return true;
            if (scroll < WidthInPixels - Width)
                return false;
            direction = ScrollDirection.TimescaleBorderMax;
            return true;
        }

        private double MillisecondsPerPixel(double totalMilliseconds)
        {
            return totalMilliseconds / WidthInPixels;
        }

        private void RaiseScaleGestureRecognized(float scaleFactor, float gestureLocation)
        {
            PinchGestureRecognized?.Invoke(this, new PinchGestureEventArgs
            {
                ScaleFactor = scaleFactor,
                Location = gestureLocation
            });
        }

        private void RaiseScaleGestureEnded()
        {
            PinchGestureEnded?.Invoke();
        }

        private void RaiseViewScrolled()
        {
            OnScrolled?.Invoke();
        }

        private void RaiseOnTapped(DateTime time)
        {
            Tapped?.Invoke(time);
        }

        private void RaiseTimelineScrolledToBorder(ScrollDirection scrollDirection, DateTime currentTime)
        {
            TimelineScrolledToBorder?.Invoke(this, new TimelineScrolledToBorderEventArgs
            {
                ScrollDirection = scrollDirection,
                CurrentTime = currentTime
            });
        }

        private void RaiseLongPressBegan()
        {
            LongPressBegan?.Invoke();
        }

        private void RaiseLongPressEnded(DateTime time)
        {
            LongPressEnded?.Invoke(time);
        }
    }
}
