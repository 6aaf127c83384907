/*
 * Holds the server address, credentials and device id for one connection, plus a session id
 * generated fresh by each constructor call, so two instances built from identical arguments still
 * differ in SessionId. GetUserType maps the Active Directory flag to the usertype value placed in
 * stream URLs.
 */
using System;

namespace Common.Helpers
{
    public class ServerConnectionParams
    {
        private const string UserTypeActiveDirectory = "ActiveDirectory";
        private const string UserTypeBrirarel = "Internal";

        public string Url { get; private set; }
        public string User { get; private set; }
        public string Password { get; private set; }
        public bool UseActiveDirectory { get; private set; }
        public Guid SessionId { get; private set; }
        public Guid DeviceId { get; private set; }

        public string GetUserType() => UseActiveDirectory ? UserTypeActiveDirectory : UserTypeBrirarel;

        public ServerConnectionParams(
            string url, 
            string user, 
            string password, 
            Guid deviceId,
            bool useActiveDirectory = false
            )
        {
            Url = url;
            User = user;
            Password = password;
            SessionId = Guid.NewGuid();
            DeviceId = deviceId;
            UseActiveDirectory = useActiveDirectory;
        }
    }
}
