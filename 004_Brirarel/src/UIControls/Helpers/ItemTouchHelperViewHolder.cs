/*
 * Notified when a list item becomes selected and when that selection clears.
 */
namespace Brirarel.UIControls.Helpers
{
    public interface ItemTouchHelperViewHolder
    {
        void OnItemSelected();

        void OnItemClear();
    }
}
