/*
 * Commands shared by the realtime and archive listeners: take a screenshot and toggle sound.
 */
namespace Brirarel.Interfaces
{
    public interface ICommonCommandsListener
    {
        void OnScreenshotCommand();

        void OnToggleSoundCommand(bool isSoundEnabled);
    }
}
