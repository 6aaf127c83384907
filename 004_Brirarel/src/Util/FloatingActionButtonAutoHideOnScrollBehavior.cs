/*
 * A coordinator layout behavior that hides a floating action button while the content scrolls down
 * and shows it again on scroll up. It accepts every vertical nested scroll. Then, on each scroll
 * step, it reads the vertical distance the scrolling view consumed and toggles the button. The
 * constructor taking a context and attributes is the form CoordinatorLayout uses when the behavior
 * is named in layout XML.
 */
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Java.Interop;

namespace Brirarel.Util
{
    /// <summary>
    /// Описывает поведение плавающей кнопки. Когда пользователь прокручивает <see cref="RecyclerView"/>, скрывая кнопку, не мешая прочитанию списка.
    /// </summary>
    public class FloatingActionButtonAutoHideOnScrollBehavior : CoordinatorLayout.Behavior
    {
        /// <summary>
        /// A single listener instance is reused for every hide and show call.
        /// </summary>
        private readonly FloatingActionButtonOnVisibilityChangedListener _onVisibilityChangedListener =
            new FloatingActionButtonOnVisibilityChangedListener();

        public FloatingActionButtonAutoHideOnScrollBehavior(Context context, IAttributeSet attrs)
        {
        }

        /// <inheritdoc />
        public override bool OnStartNestedScroll(CoordinatorLayout coordinatorLayout, Java.Lang.Object child, View directTargetChild, View target,
            int nestedScrollAxes)
        {
            // Returning true for vertical scrolls is what causes OnNestedScroll to be called.
            // Scrolls on other axes fall back to the base decision.
            return nestedScrollAxes == ViewCompat.ScrollAxisVertical ||
                   base.OnStartNestedScroll(coordinatorLayout, child, directTargetChild, target, nestedScrollAxes);
        }

        /// <inheritdoc />
        public override void OnNestedScroll(CoordinatorLayout coordinatorLayout, Java.Lang.Object child, View target, int dxConsumed, int dyConsumed,
            int dxUnconsumed, int dyUnconsumed)
        {
            base.OnNestedScroll(coordinatorLayout, child, target, dxConsumed, dyConsumed, dxUnconsumed, dyUnconsumed);

            var fab = child.JavaCast<FloatingActionButton>();

            if (fab == null)
            {
                return;
            }

            // https://developer.xamarin.com/recipes/cross-platform/android_support_lib/design/animating_fab/
            if (dyConsumed > 0 && fab.Visibility == ViewStates.Visible //Hide on scroll down.
            )
            {
                // A positive consumed distance means the content moved toward the end of the list.
                // The visibility check keeps the hide from restarting on every scroll step.
                fab.Hide(_onVisibilityChangedListener);
            }
            else if (dyConsumed < 0 //Show on scroll up.
                && fab.Visibility != ViewStates.Visible)
            {
                // A negative consumed distance means scrolling back toward the start. Zero leaves
                // the button unchanged.
                fab.Show(_onVisibilityChangedListener);
            }
        }
    }
}
