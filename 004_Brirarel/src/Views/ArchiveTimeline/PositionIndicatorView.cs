/*
 * A bare view filled red; TimelineView moves it horizontally with SetX to mark the playback
 * position on the timeline strip.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Brirarel.Views.ArchiveTimeline
{
    public class PositionIndicatorView : View
    {
        public PositionIndicatorView(Context context) : base(context)
        {
            Initialize();
        }

        public PositionIndicatorView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PositionIndicatorView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
        
        /// <summary>
        /// All three constructors call this, so the red fill holds however the view is created.
        /// </summary>
        private void Initialize()
        {
            SetBackgroundColor(Color.Red);
        }
    }
}
