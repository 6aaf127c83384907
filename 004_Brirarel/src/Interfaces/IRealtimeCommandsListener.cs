/*
 * Realtime commands on top of the shared ones: show the PTZ joystick, switch to archive, and show
 * user scenarios asynchronously.
 */
using System.Threading.Tasks;

namespace Brirarel.Interfaces
{
    public interface IRealtimeCommandsListener : ICommonCommandsListener
    {
        void OnShowPtzJoystickCommand();

        void OnSwitchToArchive();

        Task ShowUserScenariosAsync();
    }
}
