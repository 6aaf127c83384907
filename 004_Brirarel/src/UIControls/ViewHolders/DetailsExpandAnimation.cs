/*
 * Two Android animations that grow or shrink a details view together with a hidden companion view,
 * frame by frame, by rewriting both layout heights. Expanding turns swiping off on every frame and
 * never turns it back on. Only the last frame of collapsing re-enables it, so swiping stays
 * disabled from the start of an expand until the end of the next collapse.
 */
using Android.Views;
using Android.Views.Animations;
using Brirarel.Views;
using Animation = Android.Views.Animations.Animation;

namespace Brirarel.UIControls.ViewHolders
{
    public class DetailsExpandAnimation : Animation
    {
        private readonly View _hiddenView;
        private readonly View _details;
        private readonly int _targetHeight;
        private readonly HorizontalSwipeLayout _swipeLayout;

        public DetailsExpandAnimation(View details, int targetHeight, View hiddenView,
            HorizontalSwipeLayout swipeLayout)
        {
            _details = details;
            _targetHeight = targetHeight;
            _hiddenView = hiddenView;
            _swipeLayout = swipeLayout;
        }

        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            _swipeLayout.EnableSwipe = false;

            // Heights scale linearly with interpolated time; a target of 300 at time 0.5 gives 150
            // for both views.
            var newHeight = (int) (_targetHeight * interpolatedTime);
            _hiddenView.LayoutParameters.Height = newHeight;
            _details.LayoutParameters.Height = newHeight;
            _details.RequestLayout();
            _hiddenView.RequestLayout();
        }

        /// <summary>
        /// Returning true tells the animation framework that this animation changes view bounds.
        /// </summary>
        public override bool WillChangeBounds()
        {
            return true;
        }
    }

    public class DetailsCollapseAnimation : Animation
    {
        private readonly View _details;
        private readonly View _hiddenView;
        private readonly int _initialHeight;
        private readonly HorizontalSwipeLayout _swipeLayout;

        public DetailsCollapseAnimation(View details, int initialHeight, View hiddenView,
            HorizontalSwipeLayout swipeLayout)
        {
            _details = details;
            _initialHeight = initialHeight;
            _hiddenView = hiddenView;
            _swipeLayout = swipeLayout;
        }

        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            // Runs only when interpolatedTime equals exactly 1. The details view is then hidden
            // with Gone instead of being set to height 0, and the hidden view's height drops by
            // one from its last value.
            if (interpolatedTime == 1)
            {
                _details.Visibility = ViewStates.Gone;
                _hiddenView.LayoutParameters.Height -= 1;
                _hiddenView.RequestLayout();

                _swipeLayout.EnableSwipe = true;
            }
            else
            {
                // With a starting height of 300 and time 0.25, this gives 300 - 75 = 225.
                var newHeight = _initialHeight - (int) (_initialHeight * interpolatedTime);
                _details.LayoutParameters.Height = newHeight;
                _hiddenView.LayoutParameters.Height = newHeight;
                _hiddenView.RequestLayout();
                _details.RequestLayout();
            }
        }

        public override bool WillChangeBounds()
        {
            return true;
        }
    }
}
