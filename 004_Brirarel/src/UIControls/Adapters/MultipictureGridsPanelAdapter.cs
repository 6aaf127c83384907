/*
 * Binds a list of user grid views into a RecyclerView panel, one row per grid, showing its icon
 * and name and highlighting the row at SelectedGrid. The icon comes from the grid description
 * whose Type matches the view's GreedView, and server views get that icon with a white lock
 * layered on top. Row clicks are forwarded through ItemClicked with the holder as sender, and the
 * caller changes SelectedGrid and refreshes the adapter itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Brirarel.UIControls.ViewHolders;
using Brirarel.Views.ChannelsTree;
using Manager;

namespace Brirarel.UIControls.Adapters
{
    public class MultipictureGridsPanelAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Built once and shared by every instance, then searched by grid type on each bind.
        /// </summary>
        private static readonly List<GridDescription> AvailableGrids = GridDescription.GetAvailableContourGrids();

        private readonly Context _context;

        public List<UserView> Grids { get; set; }

        /// <summary>
        /// This is a position, not a grid identity, because it is compared with the bound position,
        /// so reordering Grids can move the highlight to a different grid.
        /// </summary>
        public int SelectedGrid { get; set; }

        public event EventHandler ItemClicked;

        public MultipictureGridsPanelAdapter(Context context)
        {
            _context = context;
            Grids = new List<UserView>();
        }

        public MultipictureGridsPanelAdapter(Context context, List<UserView> grids)
        {
            _context = context;
            Grids = grids;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is PanelGridViewHolder viewHolder))
            {
                return;
            }

            try
            {
                var grid = Grids.ElementAt(position);
                // When no description matches, Find returns null, the ImageRes access below
                // throws, and the catch block logs it, leaving the row partly bound.
                var gridDescription = AvailableGrids.Find(description => description.Type == grid.GreedView);

                if (grid.IsServerView)
                {
                    var imageElement = GetViewAndLockImages(gridDescription);
                    viewHolder.GridIcon.SetImageDrawable(imageElement);
                }
                else
                {
                    viewHolder.GridIcon.SetImageResource(gridDescription.ImageRes);
                }

                viewHolder.GridIcon.DrawingCacheEnabled = false;
                viewHolder.GridName.Text = grid.Name;
                // Unselected rows get a fully transparent background, so a recycled holder does
                // not keep the blue of a row that was selected before.
                viewHolder.Container.SetBackgroundColor(SelectedGrid == position
                    ? new Color(ContextCompat.GetColor(_context, Resource.Color.blue))
                    : new Color(0, 0, 0, 0));
            }
            catch (Exception e)
            {
                // Errors are logged with a fixed identifier and do not propagate out of the bind.
                ApplicationManager.Log?.LogError(
                    e,
                    "28B72DC6-A8C6-4218-8DDC-537DE634F426",
                    "Ошибка при инициализации панели сеток",
                    false);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_grid_item_panel, parent, false);
            var viewHolder = new PanelGridViewHolder(itemView);
            viewHolder.Clicked += (sender, args) =>
            {
                RaiseItemClicked(sender);
            };
            return viewHolder;
        }

        public override int ItemCount => Grids.Count;

        private void RaiseItemClicked(object sender)
        {
            ItemClicked?.Invoke(sender, EventArgs.Empty);
        }

        private LayerDrawable GetViewAndLockImages(GridDescription gridDescription)
        {
            var layers = new Drawable[2];
            var gridImageLayer = ContextCompat.GetDrawable(Application.Context, gridDescription.ImageRes);
            var lockImageLayer = ContextCompat.GetDrawable(Application.Context, Resource.Drawable.grid_lock);
            // SrcIn tints the lock glyph white and keeps its shape, and because it is the second
            // layer it is drawn over the grid image.
            lockImageLayer.SetColorFilter(Color.White, PorterDuff.Mode.SrcIn);
            layers[0] = gridImageLayer;
            layers[1] = lockImageLayer;

            return new LayerDrawable(layers);
        }
    }
}
