/*
 * Holds the title of a section header row in the push log list. Its Type of 1 differs from
 * PushNotificationViewHolder.Type, which is 2.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Brirarel.UIControls.ViewHolders
{
    public class PushLogSectionViewHolder : RecyclerView.ViewHolder
    {
        public static readonly int Type = 1;

        public TextView Title { get; set; }

        public PushLogSectionViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.pushlog_section_title);
        }
    }
}
