/*
 * Holds one camera's settings as plain settable properties, apart from the Id fixed at
 * construction. The CameraName, CameraId and CameraUserScenarios members return Name, Id and
 * UserScenarios under the interface's names, so callers of either see the same values.
 */
using System;
using System.Collections.Generic;
using Common.Helpers;
using Core.Common.UserScenarios;
using Core.Helpers.Helpers;

namespace Manager
{
    /// <summary>
    /// A channel of a server as the configuration describes it: rights, streams and user scenarios.
    /// Binary-serialized with its server.
    /// </summary>
    [Serializable]
    public class Camera : ICamera
    {
        /// <summary>
        /// Id has no setter, so the identity is fixed from construction on, while every other
        /// property can change.
        /// </summary>
        public Camera(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
        public string Name { get; set; }
        public Guid AttachedToServer { get; set; }
        public bool IsDisabled { get; set; }
        public bool AllowedRealtime { get; set; }
        public bool AllowedArchive { get; set; }
        public bool IsArchivingEnabled { get; set; }
        public bool IsSoundOn { get; set; }
        public bool IsPtzOn { get; set; }
        public VideoStreamFormat MainStreamFormat { get; set; }
        public VideoStreamFormat AlternativeStreamFormat { get; set; }
        public RotationMode MainStreamRotationMode { get; set; }
        public RotationMode AlternativeStreamRotationMode { get; set; }
        /// <summary>
        /// Starts as an empty list, so CameraUserScenarios can be enumerated when no scenarios were
        /// assigned. Setting null replaces that default.
        /// </summary>
        public List<UserScenario> UserScenarios { get; set; } = new List<UserScenario>();

        public string CameraName => Name;

        public Guid CameraId => Id;

        public IEnumerable<UserScenario> CameraUserScenarios => UserScenarios;
    }
}
