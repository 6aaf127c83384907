/*
 * Turns a push payload Bundle into an INotificationMessage once, at construction, and caches it
 * for GetMessage. Parsing first resolves the sending server from the configured servers. An
 * unknown server, a server with push disabled, or any exception during parsing yields a
 * NullNotificationMessage. A missing key falls back to Guid.Empty, an empty string or
 * DateTime.MinValue.
 */
using System;
using System.Linq;
using Android.OS;
using Core.Helpers.Servers;
using Core.PushNotification;
using Brirarel.Storage;
using Manager;

namespace Brirarel.Notifications
{
    public class AndroidRawPushData : IRawPushData
    {
        /// <summary>
        /// Bundle keys read from the payload; each field is read only when its key is present.
        /// </summary>
        private const string ServerIdKey = "ServerId";
        private const string ChannelIdKey = "ChannelId";
        private const string TimestampKey = "DateTime";
        private const string MessageKey = "MessageText";
        private const string SubjectKey = "ChannelName";
        
        private readonly INotificationMessage _message;
        private readonly ServersRepository _serversProvider; 

        public AndroidRawPushData(Bundle data, ServersRepository serversProvider)
        {
            _serversProvider = serversProvider;
            // The repository must be assigned before Parse runs, because Parse reads it to find
            // the server.
            _message = Parse(data);
        }

        public INotificationMessage GetMessage()
        {
            return _message;
        }
        
        private INotificationMessage Parse(Bundle data)
        {
            try
            {
                Guid senderId;

                var serverIdStr = data.ContainsKey(ServerIdKey) ? data.GetString(ServerIdKey) : string.Empty;
                // A malformed id makes new Guid throw, which ends in the catch and a
                // NullNotificationMessage.
                senderId = string.IsNullOrEmpty(serverIdStr) ? Guid.Empty : new Guid(serverIdStr);

                var server = GetServerBySenderIdOrNull(senderId);
                if (server == null || !server.EnablePushNotification.GetValueOrDefault())
                {
                    return new NullNotificationMessage();
                }
                
                // The sender id is replaced by the matched server's own SenderId, so a payload
                // matched through ServersDict is reported under the server that owns it.
                // Guid.Parse throws if that stored string is not a Guid.
                senderId = Guid.Parse(server.SenderId);
                var senderName = server.ServerName;
                
                var subjIdStr = data.ContainsKey(ChannelIdKey) ? data.GetString(ChannelIdKey) : string.Empty;
                var subjectId = string.IsNullOrEmpty(subjIdStr) ? Guid.Empty : new Guid(subjIdStr);

                // The value is parsed as a long and decoded with DateTime.FromBinary, the inverse
                // of ToBinary, so the DateTimeKind is kept; non-numeric text throws into the
                // catch.
                var timestamp = data.ContainsKey(TimestampKey)
                    ? DateTime.FromBinary(long.Parse(data.GetString(TimestampKey)))
                    : DateTime.MinValue;
                
                var message = data.ContainsKey(MessageKey) ? data.GetString(MessageKey) : string.Empty;
                var subjectName = data.ContainsKey(SubjectKey) ? data.GetString(SubjectKey) : string.Empty;

                return new AndroidNotificationMessage(senderId, subjectId, senderName, subjectName, message, timestamp, server.FindServ);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "hd4356t-88gh-hdr4-8ce9-bnvaq23nhg", "Создание уведомления");
            }
            return new NullNotificationMessage();
        }
        
        /// <summary>
        /// Searches in two passes. The first looks for an exact, case-sensitive match of a server's
        /// SenderId with the Guid's default lowercase hyphenated text. The second looks for any
        /// server whose ServersDict has the Guid as a key. Returns null when neither pass matches.
        /// A missing ServerId still goes through both passes as Guid.Empty.
        /// </summary>
        private Server GetServerBySenderIdOrNull(Guid senderId)
        {
            var config = _serversProvider.GetMultipleServersConfig();

            var stringSenderId = senderId.ToString();

            // This is a lazy query, so the second loop enumerates the servers again.
            var servers = config.GetAllServersWithMain().OfType<Server>();

            foreach (var server in servers)
            {
                if (server.SenderId == stringSenderId)
                {
                    return server;
                }
            }

            foreach (var server in servers)
            {
                if (server.ServersDict.ContainsKey(senderId))
                {
                    return server;
                }
            }

            return null;
        }
    }
}
