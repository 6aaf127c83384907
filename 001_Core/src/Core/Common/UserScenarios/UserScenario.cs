using System;

namespace Core.Common.UserScenarios
{
    /// <summary>
    /// A user scenario of a channel, as the server lists it in the channel's UserScenarios JSON.
    /// </summary>
    [Serializable]
    public class UserScenario
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
