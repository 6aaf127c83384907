/*
 * Holds the child views of one push-log row. They are looked up once by resource id when the
 * holder is created, so a RecyclerView adapter can rebind the row without searching the layout
 * again.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Brirarel.ViewHolders
{
    public class PushLogItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView messageBodyView, messageSenderView, messageTimeView, messageDateView;
        public TextView messageChannelView;
        public ImageView viewedIndicator;

        public PushLogItemViewHolder(View itemView): base(itemView)
        {
            // Each lookup uses an id from the row layout; a field is null if its id is absent from
            // that layout.
            messageBodyView = itemView.FindViewById<TextView>(Resource.Id.message_body);
            messageSenderView = itemView.FindViewById<TextView>(Resource.Id.message_sender);
            messageTimeView = itemView.FindViewById<TextView>(Resource.Id.message_time);
            messageDateView = itemView.FindViewById<TextView>(Resource.Id.message_date);
            messageChannelView = itemView.FindViewById<TextView>(Resource.Id.message_channel);
            viewedIndicator = itemView.FindViewById<ImageView>(Resource.Id.ViewedIndicator);
        }
    }
}
