/*
 * Records how the servers screen was reached: from the menu, from navigation, at launch, or
 * because the activity stack was empty.
 */
namespace Brirarel.Models
{
    public enum ServerScreenTransitionType
    {
        WasOpenedFromMenu,

        WasOpenedFromNavigationScreen,

        WasOpenedAfterApplicationLaunch,

        WasOpenedDueToEmptyActivityStack
    }
}
