/*
 * Handles a list item moved between two positions, returning a bool, and an item dismissed at a
 * position.
 */
namespace Brirarel.UIControls.Helpers
{
    public interface PusLogItemTouchHelper
    {
        bool OnItemMove(int fromPosition, int toPosition);

        void OnItemDismiss(int position);
    }
}
