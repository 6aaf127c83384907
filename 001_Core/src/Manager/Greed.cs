namespace Manager
{
    /// <summary>
    /// SixCustom = 106 and EightCustom = 108 sit 100 above their base counts. List is int.MaxValue,
    /// so it never clashes with a count.
    /// </summary>
    public enum Greed
    {
        None,
        One,
        Two,
        Four = 4,
        Six = 6,
        SixCustom = 6 + 100,
        Eight = 8,
        EightCustom = 8 + 100,
        Fifteen = 15,
        List = 0x7fffffff
    }
}
