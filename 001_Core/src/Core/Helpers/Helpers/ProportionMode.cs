/*
 * Scaling modes. KeepProportion aliases Save, and NoScale, Stretch and
 * ProportinalScaleToFillScreen all alias NotSave.
 */
namespace Core.Helpers.Helpers
{
    public enum ProportionMode
    {
        Save,
        NotSave,
        Auto,
        KeepProportion = Save,
        NoScale = NotSave, Stretch = NotSave, ProportinalScaleToFillScreen = NotSave
    }
}
