/*
 * Rotation choices in 90-degree steps. Original and Rotation0 are aliases of None.
 */
namespace Common.Helpers
{
    public enum RotationMode
    {
        None,
        By90ClockwiseDegree,
        By90AntiClockwiseDegree,
        By180Degree,
        Original = None, Rotation0 = None
    }
}
