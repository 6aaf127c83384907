/*
 * A scalable container whose layout size is its initial size times Scale, which is held between 1
 * and 4. SetInitialParameters records the parent and initial sizes, resets the scale and centres
 * the view. ProcessScaleGesture rescales around the focus point and then clamps the position. On
 * each axis, a view that is no larger than its parent is centred, and a larger one is kept
 * covering the parent's edges.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Widget;
using Brirarel.Views.Zoom;

namespace Brirarel.Views.VideoPlayer
{
    /// <summary>
    /// Container of the video displays that pinches scale around the focus point; it is kept
    /// centred while smaller than its parent and inside the parent's edges while larger.
    /// </summary>
    public class ZoomableView : FrameLayout, IZoomableView
    {
        public ZoomableView(Context context) : base(context)
        {
        }

        public float Scale { get; set; } = 1;
        public int MinScale => 1;
        public int MaxScale => 4;

        public float InitialWidth { get; private set; }
        public float InitialHeight { get; private set; }
        public float ParentViewWidth { get; private set; }
        public float ParentViewHeight { get; private set; }
        public int CurrentWidth => (int)(InitialWidth * Scale);
        public int CurrentHeight => (int)(InitialHeight * Scale);

        /// <summary>
        /// Centres the unscaled box in the parent: with a parent of 1000×800 and an initial size of
        /// 1000×500, this gives (0, 150).
        /// </summary>
        public PointF InitialTopLeftCorner => new PointF((ParentViewWidth - InitialWidth) / 2, (ParentViewHeight - InitialHeight) / 2);
        public PointF InitialBottomRightCorner => new PointF(InitialTopLeftCorner.X + InitialWidth, InitialTopLeftCorner.Y + InitialHeight);
        public PointF TopLeftCorner => CurrentPosition;
        public PointF BottomRightCorner => new PointF(CurrentPosition.X + CurrentWidth, CurrentPosition.Y + CurrentHeight);
        public PointF CurrentPosition => new PointF(GetX(), GetY());

        public bool ZoomEnabled { get; set; } = true;

        public void SetSize(float width, float height)
        {
            var layoutParams = LayoutParameters;
            layoutParams.Width = (int)width;
            layoutParams.Height = (int)height;
            LayoutParameters = layoutParams;
        }

        public void SetPosition(PointF position)
        {
            SetX(position.X);
            SetY(position.Y);
        }

        public void SetInitialParameters(float parentViewWidth, float parentViewHeight, float initialWidth, float initialHeight)
        {
            ParentViewWidth = parentViewWidth;
            ParentViewHeight = parentViewHeight;
            InitialWidth = initialWidth;
            InitialHeight = initialHeight;
            Scale = MinScale;
            SetSize(initialWidth, initialHeight);
            SetPosition(InitialTopLeftCorner);
        }

        /// <summary>
        /// x and y are the focus point inside this view.
        /// </summary>
        public void ProcessScaleGesture(float x, float y, float scaleFactor)
        {
            if (!ZoomEnabled)
            {
                return;
            }

            // Without earlier initial parameters, the current parent and view sizes are taken as
            // the starting point.
            if (InitialWidth <= 0 && Parent is Android.Views.View parent)
            {
                SetInitialParameters(parent.Width, parent.Height, Width, Height);
            }

            // The scale is clamped to the range 1 to 4, and ratio is the change that is actually
            // applied. From Scale 3 with a factor of 2, newScale is 4 and ratio is 4/3.
            var newScale = Math.Max(MinScale, Math.Min(MaxScale, Scale * scaleFactor));
            var ratio = newScale / Scale;
            var position = CurrentPosition;
            Scale = newScale;
            SetSize(CurrentWidth, CurrentHeight);
            // Shifting by focus × (1 − ratio) keeps the focus point where it was on screen. From
            // position 0 with x 100 and ratio 2, the new position is −100, and the point, now at
            // 200 inside the view, stays at 100.
            SetPosition(new PointF(
                ClampPosition(position.X + x * (1 - ratio), CurrentWidth, ParentViewWidth),
                ClampPosition(position.Y + y * (1 - ratio), CurrentHeight, ParentViewHeight)));
        }

        private static float ClampPosition(float position, float size, float parentSize)
        {
            // With a parent of 1000, a size of 2000 lets the position range from −1000 to 0, so 50
            // gives 0. A size of 800 is centred at 100.
            return size <= parentSize ? (parentSize - size) / 2 : Math.Max(parentSize - size, Math.Min(0, position));
        }
    }
}
