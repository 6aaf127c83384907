/*
 * Grid layouts whose values mostly equal their cell counts. The custom layouts add 100, and the
 * two versioned names alias Four and Six.
 */
namespace Manager
{
    public enum Greed
    {
        None = 0,
        One = 1,
        Two = 2,
        Four = 4,
        Six = 6,
        SixCustom = 106,
        Eight = 8,
        EightCustom = 108,
        Fifteen = 15,
        List = int.MaxValue,
        Nine = 9,
        Four_v3_2_2 = Four,
        Six_v1_2_3 = Six
    }
}
