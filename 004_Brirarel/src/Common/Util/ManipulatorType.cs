/*
 * Kinds of on-screen manipulator: none, joystick or slider.
 */
namespace Common.Util
{
    public enum ManipulatorType
    {
        None,
        Joystick,
        Slider
    }
}
