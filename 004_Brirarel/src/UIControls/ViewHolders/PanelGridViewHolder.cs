/*
 * Holds the icon, name and container of one panel grid row. A tap on the container raises Clicked
 * with the row's item view as sender and empty event args, and RemoveImage hands the icon to the
 * RecycleBitmap extension.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Util;

namespace Brirarel.UIControls.ViewHolders
{
    public class PanelGridViewHolder : RecyclerView.ViewHolder
    {
        public ImageView GridIcon { get; set; }
        public TextView GridName { get; set; }
        public LinearLayout Container { get; set; }

        public event EventHandler Clicked;

        public PanelGridViewHolder(View itemView) : base(itemView)
        {
            GridName = itemView.FindViewById<TextView>(Resource.Id.grid_name);
            GridIcon = itemView.FindViewById<ImageView>(Resource.Id.gridIcon);
            Container = itemView.FindViewById<LinearLayout>(Resource.Id.panelGridContainer);

            Container.Click += (object sender, EventArgs args) => RaiseClicked(itemView);
        }

        public void RemoveImage()
        {
            // The holder never calls this itself; callers decide when it runs.
            GridIcon.RecycleBitmap();
        }

        private void RaiseClicked(object sender)
        {
            Clicked?.Invoke(sender, EventArgs.Empty);
        }
    }
}
