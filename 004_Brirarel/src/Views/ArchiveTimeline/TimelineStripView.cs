/*
 * Draws an archive timeline on a fixed 7000-pixel strip: archive fragments as translucent bars and
 * time labels with ticks along the bottom, mapping times linearly from FromTime at pixel 0 to
 * ToTime at pixel 7000. Labels spread outward from CentralTimeLabelPosition in both directions at
 * a step chosen from the length of the range. Touches go to a GestureDetector that uses this view
 * as its listener, and taps and the end of a long press are reported as x positions, which the
 * owner turns into times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Core.Helpers.ArchiveTimeline.ArchiveFragments;

namespace Brirarel.Views.ArchiveTimeline
{
    public class TimelineStripView : View, GestureDetector.IOnGestureListener
    {
        /// <summary>
        /// Alpha 127 of 255 leaves the bars about half transparent.
        /// </summary>
        private readonly Color _fragmentsColor = new Color(240, 90, 37, 127);
        
        /// <summary>
        /// Two neighbouring fragments are merged into one bar when the gap between them is under 5
        /// pixels or under 4000 ms; either test alone is enough.
        /// </summary>
        private const double MinimalDistanceBetweenFragmentsInPixels = 5;
        private const double MinimalDistanceBetweenFragmentsInMilliseconds = 4000;
        /// <summary>
        /// All time-to-pixel maths uses this constant, not the measured Width, so the mapping holds
        /// however the view is laid out; TimelineView uses the same 7000 as WidthInPixels.
        /// </summary>
        private const int StripWidth = 7000;
        private const int TimeLabelTextBottomOffset = 15;
        private const int TimeLabelTextLeftOffset = 5;
        private const int TimeLabelLineHeight = 30;
        private const int TimeLabelTextSize = 20;
        private const int FragementsBottomOffset = 35;

        private GestureDetector _detector;

        /// <summary>
        /// Example: a 24-hour range is 86,400,000 ms, about 12,343 ms per pixel; a 30-minute range
        /// gives about 257 ms per pixel.
        /// </summary>
        private double MillisecondsPerPixel => TimeScale.TotalMilliseconds / StripWidth;

        public event Action<float> Tapped;
        public event Action<float> LongPressEnded;
        public event Action LongPressBegan;

        private bool _longPressBegan;
        
        public TimelineStripView(Context context) : base(context)
        {
            Initialize();
        }

        public TimelineStripView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TimelineStripView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public double CentralTimeLabelPosition { get; set; }
        
        public DateTime FromTime { get; set; }
        
        public DateTime ToTime { get; set; }

        public TimeSpan TimeScale => ToTime - FromTime;

        public List<ArchiveFragment> Fragments { get; set; }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // The Up that ends a long press is caught before the detector sees it, since
            // GestureDetector has no callback for that release.
            if (_longPressBegan && e.Action == MotionEventActions.Up)
            {
                _longPressBegan = false;
                RaiseLongPressEnded(e.GetX(0));
            }

            return _detector.OnTouchEvent(e);
        }

        /// <summary>
        /// Returning true from OnDown claims the gesture, so the detector keeps receiving the
        /// following moves and the Up.
        /// </summary>
        public bool OnDown(MotionEvent e)
        {
            return true;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return true;
        }

        public void OnLongPress(MotionEvent e)
        {
            _longPressBegan = true;
            RaiseLongPressBegan();
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return true;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            // The x of the first pointer is reported as it stands, in the coordinates of the event
            // this view received.
            RaiseOnTapped(e.GetX(0));
            return true;
        }

        /// <summary>
        /// Fragments are drawn first so the labels and ticks paint over them.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            DrawFragments(canvas);
            DrawTimeLabels(canvas);
        }

        private void DrawTimeLabels(Canvas canvas)
        {
            
            var textPaint = new Paint
            {
                Color = Color.White,
                TextSize = TimeLabelTextSize
            };
            textPaint.SetStyle(Paint.Style.Fill);

            // centralX moves with each label, while initialPosition keeps the centre so labels on
            // both sides are measured from it.
            var centralX = (float) CentralTimeLabelPosition;
            var initialPosition = (float)CentralTimeLabelPosition;
            var pixelsPerMillisecond = 1 / MillisecondsPerPixel;
            var timeIntervalBetweenLabelsInMs = GetTimeIntervalBetweenLabelsInMs();
            // Example: a 24-hour range picks 30-minute steps, and 1,800,000 ms times
            // 7000/86,400,000 gives about 145.8 pixels between labels.
            var timeLabelPixelInterval = (float)timeIntervalBetweenLabelsInMs * pixelsPerMillisecond;
            // The centre label shows the time at the centre position: with the default centre of
            // 3500 and a 24-hour range, that is FromTime plus 12 hours.
            var timeOfFirstLabel = FromTime.AddMilliseconds(MillisecondsPerPixel * centralX);
            // Each pass after the first draws one label to the right and one to the left at the
            // same distance, and the loop stops once that distance exceeds the view's width.
            for (int i = 0; timeLabelPixelInterval*(float)i <= Width; i++)
            {
                if (i == 0)
                {
                    var time = timeOfFirstLabel.ToLocalTime();
                    var timeAsString = time.ToString(GetTimeLabelFormat());
                    // Text sits 5 pixels right of its tick with its baseline 15 pixels above the
                    // bottom; the tick rises 30 pixels from the bottom edge.
                    canvas.DrawText(timeAsString, centralX + TimeLabelTextLeftOffset, Height - TimeLabelTextBottomOffset, textPaint);
                    canvas.DrawLine(centralX, Height, centralX, Height - TimeLabelLineHeight, textPaint);
                }
                else
                {

                    var time = timeOfFirstLabel.AddMilliseconds(timeIntervalBetweenLabelsInMs * i);
                    time = time.ToLocalTime();
                    var stringLabel = time.ToString(GetTimeLabelFormat());
                    centralX = initialPosition + ((float)timeLabelPixelInterval)*i;

                    canvas.DrawText(stringLabel, centralX + TimeLabelTextLeftOffset , Height - TimeLabelTextBottomOffset, textPaint);
                    canvas.DrawLine(centralX, Height, centralX, Height - TimeLabelLineHeight, textPaint);

                    time = timeOfFirstLabel.AddMilliseconds(-timeIntervalBetweenLabelsInMs * i);
                    time = time.ToLocalTime();
                    stringLabel = time.ToString(GetTimeLabelFormat());
                    centralX = initialPosition - ((float)timeLabelPixelInterval) * i;

                    canvas.DrawText(stringLabel, centralX + TimeLabelTextLeftOffset, Height - TimeLabelTextBottomOffset, textPaint);
                    canvas.DrawLine(centralX, Height, centralX, Height - TimeLabelLineHeight, textPaint);
                }
            }
        }

        private void DrawFragments(Canvas canvas)
        {
            // The bar being built starts empty at pixel 0, and each kept fragment either extends
            // it or closes it and starts a new one.
            var currentRectLeft = 0.0;
            var top = 1;
            var currentRectWidth = 0.0;
            // Bars stop 35 pixels above the bottom, clear of the 30-pixel ticks and the label
            // text.
            var bottom = Height - FragementsBottomOffset;
            var stripPaint = new Paint
            {
                Color = _fragmentsColor
            };
            stripPaint.SetStyle(Paint.Style.Fill);
            Rect rect;

            foreach (var archiveFragment in Fragments)
            {
                // Fragments wholly before FromTime or after ToTime are skipped; ones overlapping
                // an edge are kept and may reach past the strip.
                if (archiveFragment.ToTime < FromTime || archiveFragment.FromTime > ToTime)
                    continue;
                double left;
                double width;
                CreateRectFromFragment(archiveFragment, out left, out width);
                // The gap is measured from the end of the bar being built, so fragments are taken
                // in list order; a negative gap counts as small and merges.
                var distanceBetweenRects = left - (currentRectLeft + currentRectWidth);
                var distanceBetweenRectsInMs = distanceBetweenRects * MillisecondsPerPixel;
                // Example: at 24 hours a 3-pixel gap (about 37 s) merges on the pixel test; at 30
                // minutes a 10-pixel gap is about 2.6 s and merges on the time test; at 24 hours a
                // 10-pixel gap (about 123 s) fails both and closes the bar.
                if (distanceBetweenRects < MinimalDistanceBetweenFragmentsInPixels 
                    || distanceBetweenRectsInMs < MinimalDistanceBetweenFragmentsInMilliseconds)
                {
                    // The merged bar also spans the gap, so it covers both fragments and the space
                    // between them.
                    currentRectWidth += distanceBetweenRects + width;
                }
                else
                {
                    // If the first kept fragment is far from pixel 0, the bar closed here is the
                    // empty starting bar of width zero.
                    rect = new Rect((int)currentRectLeft, top, (int)(currentRectLeft + currentRectWidth), bottom);
                    canvas.DrawRect(rect, stripPaint);
                    currentRectLeft = left;
                    currentRectWidth = width;
                }
            }

            // The last bar is still open after the loop and is drawn here; with no kept fragments
            // it is the zero-width bar at pixel 0.
            rect = new Rect((int)currentRectLeft, top, (int)(currentRectLeft + currentRectWidth), bottom);
            canvas.DrawRect(rect, stripPaint);
        }

        private void CreateRectFromFragment(ArchiveFragment fragment, out double left, out double width)
        {
            var from = fragment.FromTime;
            var to = fragment.ToTime;
            var pixelsPerMillisecond = 1 / MillisecondsPerPixel;

            // Example: with a 24-hour range, a fragment from 6 to 7 hours after FromTime gives
            // left 1750 and width about 291.7.
            double rectLeftPixelPosition = (from - FromTime).TotalMilliseconds * pixelsPerMillisecond;
            double rectRightPixelPosition = (to - FromTime).TotalMilliseconds * pixelsPerMillisecond;

            left = rectLeftPixelPosition;
            width = rectRightPixelPosition - rectLeftPixelPosition;
        }

        private void Initialize()
        {
            // The minimum width makes the view at least as wide as the 7000 pixels the mapping
            // assumes.
            SetMinimumWidth(StripWidth);
            // The centre label starts at pixel 3500, the middle of the strip.
            CentralTimeLabelPosition = StripWidth / 2;
            _detector = new GestureDetector(Context, this);
            FromTime = DateTime.Now;
            ToTime = FromTime.AddDays(1);
            // An empty list lets OnDraw run before any fragments are set.
            Fragments = new List<ArchiveFragment>();
        }

        private double GetTimeIntervalBetweenLabelsInMs()
        {
            // Bounds are strict: a range of exactly 12 hours is not over 12 hours and gets
            // 15-minute steps.
            if (TimeScale.TotalMilliseconds > TimeSpan.FromHours(12).TotalMilliseconds)
                return TimeSpan.FromMinutes(30).TotalMilliseconds;
            if (TimeScale.TotalMilliseconds > TimeSpan.FromHours(6).TotalMilliseconds)
                return TimeSpan.FromMinutes(15).TotalMilliseconds;
            if (TimeScale.TotalMilliseconds > TimeSpan.FromHours(1).TotalMilliseconds)
                return TimeSpan.FromMinutes(5).TotalMilliseconds;
            if (TimeScale.TotalMilliseconds > TimeSpan.FromMinutes(30).TotalMilliseconds)
                return TimeSpan.FromMinutes(1).TotalMilliseconds;
            return TimeSpan.FromSeconds(30).TotalMilliseconds;
        }

        private string GetTimeLabelFormat()
        {
            // Seconds are shown only for spans up to 30 minutes, where labels are 30 s apart.
            return TimeScale.TotalMilliseconds <= TimeSpan.FromMinutes(30).TotalMilliseconds ? "HH:mm:ss" : "HH:mm";
        }
        private void RaiseOnTapped(float position)
        {
            Tapped?.Invoke(position);
        }

        private void RaiseLongPressEnded(float position)
        {
            LongPressEnded?.Invoke(position);
        }

        private void RaiseLongPressBegan()
        {
            LongPressBegan?.Invoke();
        }
    }
}
