using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Core.Common.UserScenarios;
using Core.Helpers.Logger;
using Newtonsoft.Json;

namespace Core.Helpers.ChannelsTree
{
    /// <summary>
    /// Reads the user scenarios of a channel: each UserScenarios element holds a JSON array of
    /// scenarios. An element that does not parse is logged and skipped.
    /// </summary>
    public class UserScenarioProcessor
    {
        public List<UserScenario> GetUserScenariosFromJson(IEnumerable<XElement> elements, ILogger logger)
        {
            var scenarios = new List<UserScenario>();
            foreach (var element in elements)
            {
                if (string.IsNullOrWhiteSpace(element.Value))
                    continue;
                try
                {
                    scenarios.AddRange(JsonConvert.DeserializeObject<List<UserScenario>>(element.Value) ?? new List<UserScenario>());
                }
                catch (Exception e)
                {
                    logger?.LogError(e, "0B7E3A52-6C1D-4F0E-9A8B-52D7C1E4F3A6", "GetUserScenariosFromJson");
                }
            }
            return scenarios;
        }
    }
}
