/*
 * Receives the id of a chosen navigation item.
 */
namespace Brirarel.Interfaces
{
    public interface IFragmentOnNavigationListener
    {
        void OnNavigate(int navigationItemId);
    }
}
