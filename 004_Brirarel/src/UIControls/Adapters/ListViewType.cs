/*
 * Kinds of list view: base, servers, views or spinner.
 */
namespace Brirarel.UIControls.Adapters
{
    public enum ListViewType
    {
        Base,
        Servers,
        Views,
        Spinner
    }
}
