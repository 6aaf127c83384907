/*
 * Reports whether paging is currently enabled.
 */
namespace Brirarel.Views
{
    public interface IPagingAvailabilityProvider
    {
        bool IsPagingEnabled();
    }
}
