/*
 * Vertical zoom manipulator built on Manipulator with SliderViewParams. Its track point is a
 * SliderPoint held at the horizontal centre, and its background is a vertical column holding a
 * zoom-in button, a stretched slider image and a zoom-out button. Button taps do not move the
 * track point; they are reported through ZoomBtnClick as true for zoom in and false for zoom out.
 * The constructor always passes false for diagonal support.
 */
using System.Drawing;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Brirarel.Util;
using Color = Android.Graphics.Color;
using Size = System.Drawing.Size;

namespace Brirarel.UIControls.Manipulators
{
    public class SliderPoint : TrackPoint
    {
        public SliderPoint(Context c, ManipulatorViewParams viewParams) : base(c, viewParams)
        {
        }

        /// <summary>
        /// Ignores the offset and returns the left edge that centres the point in its parent
        /// Manipulator. For example, a parent 300 wide and a point 200 wide give 50.
        /// </summary>
        protected override int GetLocationX(Point offset)
        {
            return ((Parent as Manipulator).LayoutParameters.Width - LayoutParameters.Width) / 2;
        }
    }

    public class Slider : Manipulator
    {
        public event System.Action<bool> ZoomBtnClick;

        public Slider(Context c, Size displaySize, bool stepParams) 
            : base(c, new SliderViewParams(displaySize), stepParams, false)
        {
        }

        public override void UpdateSize(Size displaySize)
        {
            var viewParams = new SliderViewParams(displaySize);
            UpdateViewParams(viewParams);
        }

        protected override TrackPoint CreateTrackPoint(Context c, ManipulatorViewParams viewParams)
        {
            return new SliderPoint(c, viewParams);
        }

        protected override View CreateBackgroundView(Context c, ManipulatorViewParams viewParams)
        {
            var zoomInBtn = CreateZoomBtn(c, true);
            var zoomOutBtn = CreateZoomBtn(c, false);
            var sliderImage = CreateImageView(c, viewParams.BackgroundViewImgId);

            // The order of the AddView calls sets the column from top to bottom: zoom in, image,
            // zoom out.
            var container = new LinearLayout(c)
            {
                LayoutParameters = viewParams.BackgroundLayoutParams,
                Orientation = Orientation.Vertical
            };
            container.AddView(zoomInBtn);
            container.AddView(sliderImage);
            container.AddView(zoomOutBtn);

            return container;
        }

        private ImageButton CreateZoomBtn(Context c, bool isZoomInBtn)
        {
            // Each button is 32 dp converted to pixels for the current density, plus a share of
            // the leftover height at weight 1. The image has zero height and weight 15, so it
            // takes 15/17 of whatever height the two buttons leave.
            var btnHeight = TypedValue.ApplyDimension(ComplexUnitType.Dip, 32, Resources.DisplayMetrics);
            var buttonLayoutParams = new LinearLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                (int) btnHeight,
                1F);
            var btn = new ImageButton(c)
            {
                LayoutParameters = buttonLayoutParams
            };
            btn.SetBackgroundColor(Color.Transparent);
            btn.SetImageResource(isZoomInBtn ? Resource.Drawable.zoom_in : Resource.Drawable.zoom_out);
            // The lambda captures isZoomInBtn, so each button always reports its own direction.
            btn.Click += (s, e) => { RaiseZoomBtnClick(isZoomInBtn); };

            return btn;
        }

        private ImageView CreateImageView(Context c, int imgId)
        {
            var imageLayoutParams = new LinearLayout.LayoutParams(
                width: ViewGroup.LayoutParams.MatchParent,
                height: 0,
                weight: 15F);
            var imageView = new ImageView(c)
            {
                LayoutParameters = imageLayoutParams
            };
            imageView.SetImageResource(imgId);
            imageView.SetScaleType(ImageView.ScaleType.FitXy);
            return imageView;
        }

        private void RaiseZoomBtnClick(bool isZoomIn)
        {
            ZoomBtnClick?.Invoke(isZoomIn);
        }
    }
}
