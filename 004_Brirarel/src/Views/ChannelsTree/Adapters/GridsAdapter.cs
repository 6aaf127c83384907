/*
 * Shows the available grid layouts as tappable tiles, each with an image and a capacity subtitle.
 * The list is fetched once when the adapter is built. Each tile's holder reports a tap with the
 * grid type it was last bound to, and the adapter re-raises it as GridClicked with itself as
 * sender.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Manager;
using Brirarel.Models;
using Brirarel.Views.ChannelsTree.ViewHolders;
using Common.Helpers;

namespace Brirarel.Views.ChannelsTree.Adapters
{
    public class GridsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Fixed for the adapter's lifetime; ItemCount and binding both read this same list.
        /// </summary>
        private readonly List<GridDescription> _grids = GridDescription.GetAvailableGrids();

        public event System.EventHandler<GridClickedEventArgs> GridClicked;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is GridViewHolder gridViewHolder))
            {
                return;
            }

            var gridDescription = _grids.ElementAt(position);
            gridViewHolder.GridImage.SetImageResource(gridDescription.ImageRes);

            // The subtitle is derived from the grid type's capacity rather than stored in the
            // description.
            var capacity = GridTypesHelper.GetCapacityForGridType(gridDescription.Type);
            gridViewHolder.GridTitle.Text = GridDescription.GetSubtitle(capacity, false);
            // Stored on the holder so its click can report which grid was tapped.
            gridViewHolder.GridType = gridDescription.Type;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var gridViewHolder = new GridViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.grid_item, parent, false));
            gridViewHolder.ViewClicked += RaiseGridClicked;
            return gridViewHolder;
        }

        public override int ItemCount => _grids.Count;

        private void RaiseGridClicked(object sender, GridClickedEventArgs args)
        {
            // The adapter becomes the sender; the grid type travels in args.
            GridClicked?.Invoke(this, args);
        }
    }
}
