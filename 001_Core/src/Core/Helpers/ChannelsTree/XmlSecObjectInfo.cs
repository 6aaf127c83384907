using System;
using System.Collections.Generic;

namespace Core.Helpers.ChannelsTree
{
    /// <summary>
    /// A security object of the configuration: a named group holding child groups and channel ids.
    /// </summary>
    public class XmlSecObjectInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public List<XmlSecObjectInfo> ChildSecObjects { get; } = new List<XmlSecObjectInfo>();
        public List<Guid> ChildChannels { get; } = new List<Guid>();
    }
}
