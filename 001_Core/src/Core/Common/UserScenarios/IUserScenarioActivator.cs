/*
 * Runs or requests a user scenario for a given camera. Two calls return tasks to await, while the
 * alert variant returns nothing.
 */
using System;
using System.Threading.Tasks;

namespace Core.Common.UserScenarios
{
    public interface IUserScenarioActivator
    {
        Task ActivateUserScenarioAsync(UserScenario userScenario, Guid cameraId);
        void ActivateUserScenarioWithAlert(UserScenario userScenario, Guid cameraId);
        Task CreateUserScenarioRequestAsync(UserScenario userScenario, Guid cameraId);
    }
}
