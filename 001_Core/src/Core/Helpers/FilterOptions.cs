/*
 * Filter choices. None is zero and so is the default value.
 */
namespace Core.Helpers
{
    public enum FilterOptions
    {
        None,
        Today,
    }
}
