/*
 * Actions offered on a grid: select, edit or delete it.
 */
namespace Brirarel.Models
{
    public enum GridAction
    {
        SelectGrid, EditGrid, DeleteGrid
    }
}
