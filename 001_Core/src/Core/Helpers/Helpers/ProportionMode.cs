namespace Core.Helpers.Helpers
{
    public enum ProportionMode
    {
        Save,
        NotSave,
        Auto
    }
}
