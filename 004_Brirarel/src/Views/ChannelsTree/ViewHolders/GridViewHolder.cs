/*
 * Holds one grid tile: its image, title and clickable container. The adapter sets GridType on each
 * bind, and a tap on the container raises ViewClicked carrying that type, so the reported grid
 * matches the last binding.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Models;
using Manager;
using System;

namespace Brirarel.Views.ChannelsTree.ViewHolders
{
    public class GridViewHolder : RecyclerView.ViewHolder
    {
        public GridViewHolder(View itemView) : base(itemView)
        {
            GridImage = itemView.FindViewById<ImageView>(Resource.Id.gridImage);
            GridTitle = itemView.FindViewById<TextView>(Resource.Id.gridName);
            Container = itemView.FindViewById<RelativeLayout>(Resource.Id.gridContainer);
            Container.Click += RaiseContainerViewClicked;
        }

        public event EventHandler<GridClickedEventArgs> ViewClicked;

        public ImageView GridImage { get; }

        public TextView GridTitle { get; }

        public RelativeLayout Container { get; }

        /// <summary>
        /// Written on each bind; read when the container is tapped.
        /// </summary>
        public Greed GridType { get; set; }

        private void RaiseContainerViewClicked(object sender, EventArgs args)
        {
            ViewClicked?.Invoke(this, new GridClickedEventArgs { GridType = GridType });
        }
    }
}
