/*
 * Joystick variant of Manipulator. Its sizes and images come from a JoystickViewParams built from
 * the display size, its moving part is a plain TrackPoint, and its background is a single image.
 */
using System.Drawing;
using Android.Content;
using Android.Views;
using Android.Widget;
using Brirarel.Util;

namespace Brirarel.UIControls.Manipulators
{
    public class Joystick : Manipulator
    {
        public Joystick(Context context, Size displaySize, bool stepParams, bool supportDiagonal) 
            : base(context, new JoystickViewParams(displaySize), stepParams, supportDiagonal)
        {
        }

        /// <summary>
        /// Rebuilds every size from the new display size instead of scaling the old parameters,
        /// then hands the new set to UpdateViewParams.
        /// </summary>
        public override void UpdateSize(Size displaySize)
        {
            var viewParams = new JoystickViewParams(displaySize);
            UpdateViewParams(viewParams);
        }

        protected override TrackPoint CreateTrackPoint(Context context, ManipulatorViewParams viewParams)
        {
            return new TrackPoint(context, viewParams);
        }

        protected override View CreateBackgroundView(Context context, ManipulatorViewParams viewParams)
        {
            // The image takes the centred inner-circle size from BackgroundLayoutParams, not the
            // full manipulator size.
            var backgroundView = new ImageView(context)
            {
                LayoutParameters = viewParams.BackgroundLayoutParams
            };
            backgroundView.SetImageResource(viewParams.BackgroundViewImgId);

            return backgroundView;
        }
    }
}
