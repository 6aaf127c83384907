/*
 * HEVC NAL unit type codes with explicit values. Codes 10 to 15 and 22 to 31 have no name here, so
 * a cast from a parsed header can yield an unnamed value. In H.265, types 16 to 21 mark random
 * access pictures and 32 to 34 are parameter sets.
 */
namespace Core.Helpers.Video.Hevc
{
    public enum HevcNalUnitType
    {
        TrailN = 0,
        TrailR = 1,

        TsaN = 2,
        TsaR = 3,

        StsaN = 4,
        StsaR = 5,

        RadlN = 6,
        RadlR = 7,

        RaslN = 8,
        RaslR = 9,

        BlaWLp = 16,
        BlaWRadl = 17,
        BlaNLp = 18,

        IdrWRadl = 19,
        IdrNLp = 20,

        CraNut = 21,

        Vps = 32,
        Sps = 33,
        Pps = 34,
        Aud = 35,
        Eosnut = 36,
        Eobnut = 37,
        Fdnut = 38,
        Seiprefix = 39,
        Seisuffix = 40
    }
}
