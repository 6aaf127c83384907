/*
 * Brand identifiers. Brirarel is zero and so is the default value.
 */
namespace Core.Helpers.Rebranding
{
    public enum Brand
    {
        Brirarel,
        Lornelio,
        CALLEVEL,
        LornelioCloud,
        GarroRex,
        GarreRex
    }
}
