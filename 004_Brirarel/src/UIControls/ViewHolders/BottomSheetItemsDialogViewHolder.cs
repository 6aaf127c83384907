/*
 * Holds the text view of one bottom sheet list row. A tap on the row's container is reported as
 * ItemClicked, passing the whole row view rather than the container that was tapped.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Brirarel.UIControls.ViewHolders
{
    public class BottomSheetItemsDialogViewHolder : RecyclerView.ViewHolder
    {
        public BottomSheetItemsDialogViewHolder(View itemView) : base(itemView)
        {
            ItemText = itemView.FindViewById<TextView>(Resource.Id.itemText);
            var container = itemView.FindViewById<LinearLayoutCompat>(Resource.Id.bottomsheet_container);
            container.Click += (object sender, EventArgs args) => RaiseItemClicked(itemView);
        }

        public event Action<View> ItemClicked;
        public TextView ItemText { get; set; }

        private void RaiseItemClicked(View view)
        {
            ItemClicked?.Invoke(view);
        }
    }
}
