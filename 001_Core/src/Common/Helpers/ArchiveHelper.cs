/*
 * Maps each archive speed member to a numeric playback rate with one switch, so callers can scale
 * time by a plain double instead of by the enum.
 */
namespace Common.Helpers
{
    public static class ArchiveHelper
    {
        /// <summary>
        /// The playback rate an archive speed stands for: Speed05 is 0.5, Speed20 is 20.
        /// </summary>
        public static double SpeedValue(ArchiveSpeedValue speed)
        {
            switch (speed)
            {
                case ArchiveSpeedValue.Speed01: return 0.1;
                case ArchiveSpeedValue.Speed02: return 0.2;
                case ArchiveSpeedValue.Speed05: return 0.5;
                case ArchiveSpeedValue.Speed2: return 2;
                case ArchiveSpeedValue.Speed5: return 5;
                case ArchiveSpeedValue.Speed10: return 10;
                case ArchiveSpeedValue.Speed20: return 20;
                // Any value without its own case returns 1, normal speed, including an integer
                // cast to the enum that names no member.
                default: return 1;
            }
        }
    }
}
