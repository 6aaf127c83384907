using System;

namespace Core.Helpers.ChannelsTree
{
    /// <summary>
    /// What a row of the channel tree shows: a security object (group) or a channel, and its
    /// check, collapse and highlight state.
    /// </summary>
    public class ChannelNodeItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsSecurityObject { get; set; }
        public bool Checked { get; set; }
        public bool Collapsed { get; set; }
        public bool Highlighted { get; set; }
    }
}
