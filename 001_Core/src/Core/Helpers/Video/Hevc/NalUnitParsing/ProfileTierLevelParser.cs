/*
 * Reads profile_tier_level from the shared BitStreamReader, keeping only the general fields and
 * reading past everything else bit by bit. This leaves the reader exactly after the structure, so
 * the caller can go on reading the fields that follow.
 */
namespace Core.Helpers.Video.Hevc.NalUnitParsing
{
    /// <summary>
    /// profile_tier_level(1, sps_max_sub_layers_minus1) of H.265 7.3.3: keeps the general profile, tier
    /// and level and skips the rest.
    /// </summary>
    internal class ProfileTierLevelParser
    {
        /// <summary>
        /// One sub-layer profile block is 88 bits, the same size as the general block read below: 2
        /// + 1 + 5 bits read, plus 80 skipped.
        /// </summary>
        private const int SubLayerProfileBitsCount = 88;
        private const int SubLayerLevelBitsCount = 8;

        private readonly BitStreamReader _reader;

        public ProfileTierLevelParser(BitStreamReader reader)
        {
            _reader = reader;
        }

        public ProfileTierLevel Parse(int maxSubLayers)
        {
            var result = new ProfileTierLevel
            {
                GeneralProfileSpace = _reader.ReadUn(2),
                GeneralTierFlag = _reader.ReadU1() != 0,
                GeneralProfileIdc = _reader.ReadUn(5)
            };

            // general_profile_compatibility_flag[32], four source flags and 44 constraint/reserved bits.
            Skip(32 + 4 + 44);
            result.GeneralLevelIdc = _reader.ReadUn(8);

            // With one sub-layer the arrays are empty, so no flags, alignment bits or sub-layer
            // blocks are read.
            var maxSubLayersMinus1 = maxSubLayers - 1;
            var subLayerProfilePresent = new bool[maxSubLayersMinus1];
            var subLayerLevelPresent = new bool[maxSubLayersMinus1];
            for (var i = 0; i < maxSubLayersMinus1; i++)
            {
                subLayerProfilePresent[i] = _reader.ReadU1() != 0;
                subLayerLevelPresent[i] = _reader.ReadU1() != 0;
            }

            if (maxSubLayersMinus1 > 0)
            {
                // H.265 pads the flag pairs to eight entries with 2-bit reserved fields. For
                // example, with maxSubLayers 3 there are 2 flag pairs, so 2 * (8 - 2) = 12 bits
                // are skipped.
                Skip(2 * (8 - maxSubLayersMinus1));
            }

            for (var i = 0; i < maxSubLayersMinus1; i++)
            {
                // Each sub-layer skips 88 bits if its profile is present, 8 if its level is
                // present, both, or neither.
                Skip((subLayerProfilePresent[i] ? SubLayerProfileBitsCount : 0) + (subLayerLevelPresent[i] ? SubLayerLevelBitsCount : 0));
            }

            return result;
        }

        /// <summary>
        /// Consumes bits one at a time through ReadU1, so its cost grows linearly with bitsCount.
        /// </summary>
        private void Skip(int bitsCount)
        {
            for (var i = 0; i < bitsCount; i++)
            {
                _reader.ReadU1();
            }
        }
    }
}
