/*
 * Bundles a server connection and a channel id for fragment requests. URL, login, password and
 * user type are not stored here: they are read from ServerConnectionParams at each access.
 */
using Common.Helpers;
using System;

namespace Core.Helpers.ArchiveTimeline.ArchiveFragments
{
    public class ArchiveFragmentsRequestParameters
    {
        public ServerConnectionParams ServerConnectionParams { get; }
        public string ServerUrl => ServerConnectionParams.Url;
        public string Login => ServerConnectionParams.User;
        public string Password => ServerConnectionParams.Password;
        public string UserType => ServerConnectionParams.GetUserType();
        public Guid ChannelId { get; set; }
        
        public ArchiveFragmentsRequestParameters(ServerConnectionParams connectionParams, Guid channelId)
        {
            ServerConnectionParams = connectionParams;
            ChannelId = channelId;
        }
        
    }
}
