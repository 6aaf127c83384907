/*
 * Binds one push notification row: date, channel, sender and message text, two navigation buttons,
 * and a details panel that expands and collapses with animation. When the row view is a
 * HorizontalSwipeLayout, the holder wires the drag container, the delete button and the tap toggle
 * into it; otherwise no delete button or tap handling is set up. Button taps are forwarded as
 * events with the row view as sender.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Brirarel.Util;
using Brirarel.Views;
using Animation = Android.Views.Animations.Animation;

namespace Brirarel.UIControls.ViewHolders
{
    public class PushNotificationViewHolder : RecyclerView.ViewHolder
    {
        public static readonly int Type = 2;

        /// <summary>
        /// Both are created at the end of the constructor and started from the tap handler. That
        /// handler reads them only when a tap happens, after they have been set.
        /// </summary>
        private readonly Animation _expandAnimation;
        private readonly Animation _collapseAnimation;

        public LinearLayout DetailsView { get; set; }
        public RelativeLayout Container { get; set; }
        public ImageButton DeleteButton { get; set; }
        public AppCompatButton ToArchiveButton { get; set; }
        public AppCompatButton ToRealtimeButton { get; set; }
        public HorizontalSwipeLayout SwipeLayout { get; set; }

        public TextView DateTextView { get; set; }
        public AppCompatTextView ChannelNameTextView { get; set; }
        public AppCompatTextView MessageBodyTextView { get; set; }
        public AppCompatTextView SenderNameTextView { get; set; }

        public event EventHandler DeleteButtonClicked;
        public event EventHandler NavigateToArchiveButtonTapped;
        public event EventHandler NavigateToRealtimeCameraButtonTapped;

        public PushNotificationViewHolder(View itemView) : base(itemView)
        {
            DetailsView = itemView.FindViewById<LinearLayout>(Resource.Id.notification_details);
            // Measured here so MeasuredHeight can be read near the end of the constructor as the
            // expanded height for both animations.
            DetailsView.Measure(-1, -2);

            DateTextView = itemView.FindViewById<TextView>(Resource.Id.pushNotificationDate);
            ToArchiveButton = itemView.FindViewById<AppCompatButton>(Resource.Id.gotoArchiveButton);
            ToRealtimeButton = itemView.FindViewById<AppCompatButton>(Resource.Id.gotoRealtimeButton);
            ToArchiveButton.Text = Localization.CustomLocalization.Strings.GoToArchive;
            ToRealtimeButton.Text = Localization.CustomLocalization.Strings.GoToCamera;
            ChannelNameTextView = itemView.FindViewById<AppCompatTextView>(Resource.Id.pushChannelname);
            MessageBodyTextView = itemView.FindViewById<AppCompatTextView>(Resource.Id.pushMessagebody);
            SenderNameTextView = itemView.FindViewById<AppCompatTextView>(Resource.Id.pushSendername);
            DetailsView.Clickable = true;

            ToArchiveButton.Click += (object sender, EventArgs args) =>
                RaiseNavigateToArchiveButtonTapped(itemView);
            ToRealtimeButton.Click += (object sender, EventArgs args) =>
                RaiseNavigateToRealtimeCameraButtonTapped(itemView);

            var viewToDrag = itemView.FindViewById<RelativeLayout>(Resource.Id.container);

            // Everything inside this branch, including DeleteButton, exists only when the row view
            // is a HorizontalSwipeLayout.
            SwipeLayout = itemView as HorizontalSwipeLayout;
            if (SwipeLayout != null)
            {
                SwipeLayout.OuterView = viewToDrag;
                DeleteButton = itemView.FindViewById<ImageButton>(Resource.Id.trash_button);
                DeleteButton.Click += (object sender, EventArgs args) =>
                {
                    // Delete is reported only while the swipe layout reports itself collapsed;
                    // taps at other times are ignored.
                    if (SwipeLayout.IsCollapsed)
                        RaiseDeleteButtonClicked(itemView);
                };
                SwipeLayout.HiddenInnerView = DeleteButton;

                SwipeLayout.OuterViewTapped += (object sender, EventArgs args) =>
                {
                    // Each tap flips IsCollapsed before the animation is chosen. The choice itself
                    // depends only on the details view's visibility.
                    SwipeLayout.IsCollapsed = !SwipeLayout.IsCollapsed;

                    if (DetailsView.Visibility == ViewStates.Gone)
                    {
                        // The panel starts at height 1 before it becomes visible, and the expand
                        // animation then sets its height on each frame.
                        DetailsView.LayoutParameters.Height = 1;
                        DetailsView.Visibility = ViewStates.Visible;

                        viewToDrag.StartAnimation(_expandAnimation);
                    }
                    else
                    {
                        viewToDrag.StartAnimation(_collapseAnimation);
                    }
                };
            }

            var initialHeight = DetailsView.MeasuredHeight;
            // The duration is the height in dp times four milliseconds. For example, 450 px at
            // density 3 is 150 dp, giving 600 ms, and the same duration is used in both
            // directions.
            var duration = (int) (initialHeight / itemView.Context.Resources.DisplayMetrics.Density * 4);

            _expandAnimation = new DetailsExpandAnimation(DetailsView, initialHeight, DeleteButton, SwipeLayout)
            {
                Duration = duration
            };

            _collapseAnimation = new DetailsCollapseAnimation(DetailsView, initialHeight, DeleteButton, SwipeLayout)
            {
                Duration = duration
            };
        }

        private void RaiseDeleteButtonClicked(object sender)
        {
            DeleteButtonClicked?.Invoke(sender, EventArgs.Empty);
        }

        private void RaiseNavigateToArchiveButtonTapped(object sender)
        {
            NavigateToArchiveButtonTapped?.Invoke(sender, EventArgs.Empty);
        }

        private void RaiseNavigateToRealtimeCameraButtonTapped(object sender)
        {
            NavigateToRealtimeCameraButtonTapped?.Invoke(sender, EventArgs.Empty);
        }
    }
}
