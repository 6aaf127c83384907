using Android.Support.Design.Widget;
using Android.Views;

namespace Brirarel.Util
{
    /// <summary>
    /// A hidden button is left Invisible instead of Gone, because CoordinatorLayout sends no
    /// nested scroll events to a Gone child and the button could never be shown again.
    /// </summary>
    public class FloatingActionButtonOnVisibilityChangedListener : FloatingActionButton.OnVisibilityChangedListener
    {
        public override void OnHidden(FloatingActionButton fab)
        {
            base.OnHidden(fab);
            fab.Visibility = ViewStates.Invisible;
        }
    }
}
