/*
 * Derives the on-screen geometry of the two manipulators from the display size in pixels. The
 * abstract base holds the type plus the values a manipulator reads when it builds its views:
 * layout parameters for the whole control and for its background, the track point size, how far
 * the track point may move, and two drawable ids. Each subclass fills all of them in its
 * constructor, so the sizes are fixed once per instance and a new display size needs a new
 * instance.
 */
using System.Drawing;
using Android.Views;
using Android.Widget;
using Common.Util;

namespace Brirarel.UIControls.Manipulators
{
    public abstract class ManipulatorViewParams
    {
        protected ManipulatorViewParams(ManipulatorType type)
        {
            Type = type;
        }

        public ManipulatorType Type { get; protected set; }

        public FrameLayout.LayoutParams ManipulatorLayoutParams { get; protected set; }

        public FrameLayout.LayoutParams BackgroundLayoutParams { get; protected set; }

        public Size TrackPointSize { get; protected set; }

        public double TrackPointMaxOffset { get; protected set; }

        public int TrackPointImgId { get; protected set; }

        public int BackgroundViewImgId { get; protected set; }
    }

    public class JoystickViewParams : ManipulatorViewParams
    {
        public JoystickViewParams(Size displaySize)
            : base(ManipulatorType.Joystick)
        {
            // Works from the shorter screen side so the joystick fits either orientation. For
            // example, 1080x1920 gives 1080, a base of 648, an inner circle of 324 and a track
            // point of 259 after truncation.
            var minDimension = displaySize.Height > displaySize.Width ? displaySize.Width : displaySize.Height;
            var joystickBaseBorderSize = minDimension * 0.6;
            var innerCircleSize = joystickBaseBorderSize * 0.5;
            var trackPointSize = joystickBaseBorderSize * 0.4;

            var joystickBaseBorderSizeInt = (int) joystickBaseBorderSize;
            var innerCircleSizeInt = (int) innerCircleSize;
            var trackPointSizeInt = (int) trackPointSize;

            ManipulatorLayoutParams = new FrameLayout.LayoutParams(
                joystickBaseBorderSizeInt,
                joystickBaseBorderSizeInt,
                GravityFlags.Left | GravityFlags.Bottom);
            BackgroundLayoutParams = new FrameLayout.LayoutParams(
                innerCircleSizeInt,
                innerCircleSizeInt,
                GravityFlags.Center);
            TrackPointSize = new Size(trackPointSizeInt, trackPointSizeInt);
            // All operands are int, so both divisions truncate before the result becomes a double.
            // With the numbers above, (648 - 129 - 100) / 2 gives 209.
            TrackPointMaxOffset = (ManipulatorLayoutParams.Height - TrackPointSize.Height / 2 - 100) / 2;
            TrackPointImgId = Resource.Drawable.ic_joystick_pointer_img;
            BackgroundViewImgId = Resource.Drawable.ic_joystick;
        }
    }

    public class SliderViewParams : ManipulatorViewParams
    {
        public SliderViewParams(Size displaySize)
            : base(ManipulatorType.Slider)
        {
            var sliderWidthShortValue = (int) (displaySize.Width * 0.25);
            var sliderHeightShortValue = (int) (displaySize.Width * 0.8);
            var portraitSliderSize = new Size(sliderWidthShortValue, sliderHeightShortValue);

            var sliderWidthLongValue = (int) (displaySize.Height * 0.25);
            var sliderHeightLongValue = (int) (displaySize.Height * 0.8);
            var landscapeSliderSize = new Size(sliderWidthLongValue, sliderHeightLongValue);

            // Both branches end up scaling the shorter side. 1080x1920 and 1920x1080 both give a
            // 270x864 slider, a 162x518 background and a 270x270 track point, and a square display
            // takes the second branch.
            var sliderSize = displaySize.Height > displaySize.Width ? portraitSliderSize : landscapeSliderSize;

            var backgroundWidth = sliderSize.Width * 0.6;
            var backgroundHeight = sliderSize.Height * 0.6;
            var backgroundWidthInt = (int) backgroundWidth;
            var bakcgroundHeightInt = (int) backgroundHeight;

            ManipulatorLayoutParams = new FrameLayout.LayoutParams(
                sliderSize.Width,
                sliderSize.Height,
                GravityFlags.Right | GravityFlags.Bottom);
            BackgroundLayoutParams = new FrameLayout.LayoutParams(
                backgroundWidthInt,
                bakcgroundHeightInt,
                GravityFlags.Center);
            TrackPointSize = new Size(sliderSize.Width, sliderSize.Width);
            // Unlike the joystick value, this one stays fractional: 864 * 0.15 gives 129.6.
            TrackPointMaxOffset = sliderSize.Height * 0.15;
            TrackPointImgId = Resource.Drawable.drag_point;
            BackgroundViewImgId = Resource.Drawable.ic_slider;
        }
    }
}
