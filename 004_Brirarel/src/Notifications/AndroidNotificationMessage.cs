/*
 * Holds one parsed push notification as a fixed record of sender, subject, body and timestamp,
 * with two settable fields (IsViewed and ServerId). Equality with another INotificationMessage is
 * implemented explicitly, so it is reached only through an IEquatable<INotificationMessage>
 * reference. It compares emptiness, both ids, the body, both names and the timestamp, and ignores
 * IsViewed and ServerId.
 */
using System;
using Core.DeviceInfo;
using Core.PushNotification;

namespace Brirarel.Notifications
{
    [Serializable]
    public class AndroidNotificationMessage : INotificationMessage, IEquatable<INotificationMessage>
    {
        /// <summary>
        /// Always false here, but it is virtual and a derived type may override it; Equals requires
        /// both sides to report the same value.
        /// </summary>
        public virtual bool IsEmpty => false;

        public Guid SenderId { get; }
        public Guid SubjectId { get; }

        public string Body { get; }

        public string SenderName { get; }
        public string SubjectName { get; }

        public DateTime Timestamp { get; }

        public bool IsViewed { get; set; }

        public Guid ServerId { get; set; }

        public AndroidNotificationMessage(Guid senderId, Guid subjectId, string senderName,
            string subjectName, string body, DateTime timestamp, Guid serverId)
        {
            SenderId = senderId;
            SubjectId = subjectId;

            SenderName = senderName;
            SubjectName = subjectName;

            Timestamp = timestamp;

            Body = body;

            // Every new message starts unviewed; the value is changed afterwards through the
            // public setter.
            IsViewed = false;

            ServerId = serverId;
        }

        /// <summary>
        /// A NullNotificationMessage or null argument is never equal. The string checks call Equals
        /// on this instance's Body, SenderName and SubjectName, so those must be non-null here.
        /// </summary>
        bool IEquatable<INotificationMessage>.Equals(INotificationMessage other)
        {
            if (other is NullNotificationMessage)
            {
                return false;
            }

            if (other == null)
            {
                return false;
            }

            if (IsEmpty == other.IsEmpty)
            {
                if (SenderId.Equals(other.SenderId))
                {
                    if (SubjectId.Equals(other.SubjectId))
                    {
                        if (Body.Equals(other.Body))
                        {
                            if (SenderName.Equals(other.SenderName))
                            {
                                if (SubjectName.Equals(other.SubjectName))
                                {
                                    if (Timestamp.Equals(other.Timestamp))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
