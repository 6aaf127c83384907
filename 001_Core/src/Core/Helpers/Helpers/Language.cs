/*
 * Interface languages. En is zero and so is the default value.
 */
namespace Core.Helpers.Helpers
{
    public enum Language
    {
        En,
        Ru,		
    }
}
