/*
 * Wires the timeline view to its sibling views. InitializeSubViews finds them by id in this
 * layout, hides the time label, the loading indicator and the previous and next date labels, and
 * hands all of them to the TimelineView. It must run before the timeline scrolls, changes its
 * loading state or sees a long press, since those paths write to these views.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Brirarel.Views.ArchiveTimeline
{
    public class TimelineViewContainer:RelativeLayout
    {
        public TimelineView TimelineView { get; set; }

        public TimelineViewContainer(Context context) : base(context)
        {
        }

        public TimelineViewContainer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TimelineViewContainer(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public void InitializeSubViews()
        {
            TimelineView = FindViewById<TimelineView>(Resource.Id.TimelineView);
            var timeTextView = FindViewById<TextView>(Resource.Id.timestampTextView);
            var progressBar = FindViewById<ProgressBar>(Resource.Id.LoadingIndicator);
            var currentDateTextView = FindViewById<TextView>(Resource.Id.CurrentDateTextView);
            var previousDateTextView = FindViewById<TextView>(Resource.Id.PreviousDateTextView);
            var nextDateTextView = FindViewById<TextView>(Resource.Id.NextDateTextView);
            
            // Only the current date label stays visible; TimelineView shows the others when it
            // needs them.
            timeTextView.Visibility = ViewStates.Invisible;
            progressBar.Visibility = ViewStates.Invisible;
            previousDateTextView.Visibility = ViewStates.Invisible;
            nextDateTextView.Visibility = ViewStates.Invisible;

            TimelineView.LoadingIndicator = progressBar;
            TimelineView.TimeTextView = timeTextView;
            TimelineView.CurrentDateTextView = currentDateTextView;
            TimelineView.PreviousDateTextView = previousDateTextView;
            TimelineView.NextDateTextView = nextDateTextView;

        }
    }
}
