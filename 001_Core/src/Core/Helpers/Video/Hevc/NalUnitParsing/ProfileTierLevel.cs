/*
 * Holds the general profile space, tier flag, profile idc and level idc that
 * ProfileTierLevelParser reads.
 */
namespace Core.Helpers.Video.Hevc.NalUnitParsing
{
    internal class ProfileTierLevel
    {
        public int GeneralProfileSpace { get; set; }
        public bool GeneralTierFlag { get; set; }
        public int GeneralProfileIdc { get; set; }
        public int GeneralLevelIdc { get; set; }
    }
}
