/*
 * Binds one cell of a scrollable multi-picture list to the IScrollableMultipictureCell contract:
 * it shows frames, toggles a loading spinner, sets the title and reports its image size. Clicks
 * and long clicks on the cell are raised again as CellClicked and CellLongClicked. The proportions
 * mode is read once from the context when the holder is built. Each frame shown picks its scale
 * type from that mode and from the frame and image view sizes.
 */
using System;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Core.Helpers.Helpers;
using Core.Helpers.ScrollableMultipicture;
using Brirarel.Util;
using Size = Core.Helpers.Helpers.Size;

namespace Brirarel.UIControls.ViewHolders
{
    public class ScrollableMultipictureCellViewHolder : RecyclerView.ViewHolder, IScrollableMultipictureCell<Bitmap>
    {
        public ScrollableMultipictureCellViewHolder(View itemView)
            : base(itemView)
        {
            FrameImage = itemView.FindViewById<ImageView>(Resource.Id.cameraImage);
            ProgressBar = itemView.FindViewById<ProgressBar>(Resource.Id.cameraProgressBar);
            ProgressBar.IndeterminateDrawable.SetColorFilter(Color.LightGray, PorterDuff.Mode.Multiply);
            Title = itemView.FindViewById<TextView>(Resource.Id.camera_name);

            itemView.Click += OnCellClicked;
            itemView.LongClick += OnCellLongClicked;

            _proportionsMode = itemView.Context.GetProporionsMode();
        }

        public ImageView FrameImage { get; }
        public ProgressBar ProgressBar { get; }
        public TextView Title { get; }

        private ProportionMode _proportionsMode;

        public event EventHandler CellClicked;
        public event EventHandler CellLongClicked;

        public void ShowImage(Bitmap bitmap)
        {
            // The scale type is chosen for each bitmap before it is set, so frames of different
            // sizes can switch between stretching and fitting.
            ImageView.ScaleType scaleType = GetScaleType(bitmap.Width, bitmap.Height);
            FrameImage.SetScaleType(scaleType);
            FrameImage.SetImageBitmap(bitmap);
        }

        public void SetLoadingIndicatorVisibility(bool isVisible)
        {
            // Uses Invisible rather than Gone, so hiding the spinner keeps its space in the
            // layout.
            ProgressBar.Visibility = isVisible ? ViewStates.Visible : ViewStates.Invisible;
        }

        public void SetTitle(string title)
        {
            Title.Text = title;
        }

        /// <summary>
        /// Reads the image view's current size, which is 0 by 0 until the view has been laid out.
        /// </summary>
        public Size Size => new Size(FrameImage.Width, FrameImage.Height);

        private ImageView.ScaleType GetScaleType(int videoFrameWidth, int videoFrameHeight)
        {
            var calculatedProportionsMode = ProportionsModeCalculator.CalculateProportionsMode(_proportionsMode,
                                                    videoFrameWidth, videoFrameHeight, FrameImage.Width, FrameImage.Height);
            // Only the fill mode stretches the frame with FitXy; any other result keeps the aspect
            // ratio with FitCenter.
            if(calculatedProportionsMode == ProportionMode.ProportinalScaleToFillScreen)
                return ImageView.ScaleType.FitXy;

            return ImageView.ScaleType.FitCenter;
        }

        private void OnCellClicked(object sender, EventArgs eventArgs)
        {
            CellClicked?.Invoke(sender, EventArgs.Empty);
        }

        private void OnCellLongClicked(object sender, View.LongClickEventArgs longClickEventArgs)
        {
            // The long-click event is raised only when the incoming args already have Handled set.
            if (longClickEventArgs.Handled)
                CellLongClicked?.Invoke(sender, EventArgs.Empty);
        }
    }
}
