/*
 * Categories of NAL unit content, numbered explicitly with Empty at zero.
 */
using Core.Helpers.Servers;

namespace Core.Helpers.Util
{
    public enum NalUnitType
    {
        Empty = 0,
        Unknow = 1,
        Frame = 2,
        Sps = 3,
        Pps = 4,
        Text = 5
    }
}
