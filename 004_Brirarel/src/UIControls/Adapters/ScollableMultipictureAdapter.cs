/*
 * Drives a fixed-size grid of camera cells whose images are filled in from outside. Each bind
 * clears the cell's picture, shows its loading indicator, and raises CellAppeared with the
 * position and holder so a listener can load the frame. Each cell's height comes from
 * CellSizeCalculator applied to ViewSize, and clicks and long-clicks are forwarded with the holder
 * as sender.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net.Wifi;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Core.Helpers;
using Core.Helpers.Helpers;
using Core.Helpers.ScrollableMultipicture;
using Brirarel.UIControls.ViewHolders;

namespace Brirarel.UIControls.Adapters
{
    public class ScollableMultipictureAdapter : RecyclerView.Adapter
    {
        private readonly CellSizeCalculator _cellSizeCalculator;

        public event EventHandler<MultipictureCellAppearEventArgs<Bitmap>> CellAppeared;
        public event EventHandler CellClicked;
        public event EventHandler CellLongClicked;

        public ScollableMultipictureAdapter(int camerasCount, CellSizeCalculator cellSizeCalculator)
        {
            // The cell count is fixed here, and ItemCount has no setter, so a different camera
            // count needs a new adapter.
            ItemCount = camerasCount;
            _cellSizeCalculator = cellSizeCalculator;
        }

        /// <summary>
        /// A change to ViewSize affects only cells that are created or bound afterwards.
        /// </summary>
        public Size ViewSize { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is ScrollableMultipictureCellViewHolder viewHolder))
            {
                return;
            }

            var itemView = viewHolder.ItemView;
            // The height is applied again on bind because ViewSize may have changed since the
            // holder was created.
            SetItemViewLayoutParameters(itemView);

            // Clearing the bitmap stops a recycled cell from showing another camera's frame until
            // the listener supplies a new one.
            viewHolder.FrameImage.SetImageBitmap(null);
            viewHolder.SetLoadingIndicatorVisibility(true);
            
            var args = new MultipictureCellAppearEventArgs<Bitmap>(position, viewHolder);
            CellAppeared?.Invoke(this, args);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_grid, parent, false);
            SetItemViewLayoutParameters(itemView);
            
            var viewHolder = new ScrollableMultipictureCellViewHolder(itemView);
            viewHolder.CellClicked += OnCellClicked;
            viewHolder.CellLongClicked += OnCellLongClicked;
            return viewHolder;
        }

        public override int ItemCount { get; }

        private void OnCellClicked(object sender, EventArgs eventArgs)
        {
            CellClicked?.Invoke(sender, EventArgs.Empty);
        }

        private void OnCellLongClicked(object sender, EventArgs eventArgs)
        {
            CellLongClicked?.Invoke(sender, EventArgs.Empty);
        }

        private void SetItemViewLayoutParameters(View itemView)
        {
            var cellHeight = _cellSizeCalculator.Calculate(ViewSize).Height;
            // The cast requires GridLayoutManager layout params, and any other type throws here.
            var cellLayoutParams = (GridLayoutManager.LayoutParams) itemView.LayoutParameters;
            cellLayoutParams.Height = cellHeight;
            itemView.LayoutParameters = cellLayoutParams;
        }
    }
}
