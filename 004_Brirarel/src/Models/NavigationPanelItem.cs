/*
 * Entries of the navigation panel, from cameras through settings to logout.
 */
namespace Brirarel.Models
{
    public enum NavigationPanelItem
    {
        NavigateToCameras, NavigateToView, NavigateToGrids, NavigateToLog, NavigateToSettings, Logout
    }
}
