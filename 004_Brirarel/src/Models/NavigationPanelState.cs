/*
 * What the navigation panel lists: navigation items or servers.
 */
namespace Brirarel.Models
{
    public enum NavigationPanelState
    {
        DisplayNavigationItems,
        DisplayServers
    }
}
