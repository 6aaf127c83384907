/*
 * Shows a sectioned push notification log in a RecyclerView, mixing section headers and
 * notification rows according to each item's ItemType. GetItemViewType passes that type to
 * OnCreateViewHolder, which inflates the matching layout and forwards a notification row's delete,
 * archive and live-camera button events with the holder as sender. Binding fills each row and
 * resets its swipe layout to a collapsed, swipeable state sized to the visible content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.UIControls.ViewHolders;

namespace Brirarel.UIControls.Adapters
{
    public class PushNotificationsListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// ItemCount reads this list directly, so it has to be set before the adapter is attached.
        /// </summary>
        public List<ISectionedRecyclerViewItem> Items { get; set; }

        public event EventHandler DeleteButtonClicked;
        public event EventHandler NavigateToArchiveButtonTapped;
        public event EventHandler NavigateToRealtimeCameraButtonTapped;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Any view type other than a notification is bound as a section header.
            if (holder.ItemViewType == PushNotificationViewHolder.Type)
            {
                // A holder or item of an unexpected kind leaves the row unchanged.
                if (!(holder is PushNotificationViewHolder viewHolder) ||
                    !(Items.ElementAt(position) is PushNotificationModel model))
                {
                    return;
                }
                // The format is day/month/two-digit year followed by 24-hour time.
                viewHolder.DateTextView.Text = model.Timestamp.ToString("dd/MM/yy HH:mm");
                viewHolder.ChannelNameTextView.Text = model.InitiatorName;
                viewHolder.SenderNameTextView.Text = model.ServerName;
                viewHolder.MessageBodyTextView.Text = model.NotificationMessage;
                // Details start hidden on every bind, so a recycled row does not keep another
                // notification's expanded state.
                viewHolder.DetailsView.Visibility = ViewStates.Gone;
                // This is a chained assignment: EnableSwipe is set to true, and that value also
                // sets IsCollapsed.
                viewHolder.SwipeLayout.IsCollapsed = viewHolder.SwipeLayout.EnableSwipe = true;
                // The outer view is measured here so the hidden inner view can be given the same
                // height before layout and the swiped content matches the row's height.
                viewHolder.SwipeLayout.OuterView.Measure(-1, -2);
                viewHolder.SwipeLayout.HiddenInnerView.LayoutParameters.Height = viewHolder.SwipeLayout.OuterView.MeasuredHeight;
                viewHolder.SwipeLayout.HiddenInnerView.RequestLayout();
            }
            else
            {
                if (!(holder is PushLogSectionViewHolder viewHolder) ||
                    !(Items.ElementAt(position) is PushNotificationLogSectionHeaderModel model))
                {
                    return;
                }

                viewHolder.Title.Text = model.SectionTitle;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == PushLogSectionViewHolder.Type)
            {
                return new PushLogSectionViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_push_log_section, parent, false));
            }
            if (viewType == PushNotificationViewHolder.Type)
            {
                var viewHolder = new PushNotificationViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_push_notification, parent, false));
                viewHolder.NavigateToRealtimeCameraButtonTapped += (sender, args) =>
                {
                    RaiseNavigateToRealtimeCameraButtonTapped(sender);
                };
                viewHolder.NavigateToArchiveButtonTapped += (sender, args) =>
                {
                    RaiseNavigateToArchiveButtonTapped(sender);
                };
                viewHolder.DeleteButtonClicked += (sender, args) =>
                {
                    RaiseDeleteButtonClicked(sender);
                };
                return viewHolder;
            }
            // Any other view type gets null instead of a holder.
            return null;
        }

        public override int GetItemViewType(int position)
        {
            // The item's own ItemType decides which holder is created and which branch binds it.
            return Items.ElementAt(position).ItemType;
        }

        public override int ItemCount => Items.Count;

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
