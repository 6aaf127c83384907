/*
 * Read-only camera description: its name, its id and the user scenarios attached to that camera.
 */
using System;
using System.Collections.Generic;
using Core.Common.UserScenarios;

namespace Core.Helpers.Helpers
{
    public interface ICamera
    {
        string CameraName { get; }
        Guid CameraId { get; }
        IEnumerable<UserScenario> CameraUserScenarios { get; }
    }
}
