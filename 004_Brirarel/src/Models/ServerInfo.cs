/*
 * Editable server settings: name, address and port as strings, credentials, and flags for SSL,
 * directory user, autoconnect and push notifications, plus an id. The parameterless constructor
 * leaves strings null, flags false and Id empty.
 */
using Manager;
using System;

namespace Brirarel.Models
{
    public class ServerInfo
    {
        public string Name { get; set; }
        public string IpAddress { get; set; }
        public string Port { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool UseSsl { get; set; }
        public bool AdUser { get; set; }
        public bool Autoconnect { get; set; }

        public bool ReceivePushNotifications { get; set; }
        public Guid Id { get; set; }

        public ServerInfo() { }

        /// <summary>
        /// The argument order puts autoconnect before receivePush, unlike the property order.
        /// </summary>
        public ServerInfo(string name, string ipAddress, string port, string userName, string password, bool useSsl, bool adUser, bool autoconnect, bool receivePush, Guid id)
        {
            Name = name;
            IpAddress = ipAddress;
            Port = port;
            UserName = userName;
            Password = password;
            UseSsl = useSsl;
            AdUser = adUser;
            ReceivePushNotifications = receivePush;
            Autoconnect = autoconnect;
            Id = id;
        }
    }
}
