/*
 * Read-only view of a received push notification that can be compared for equality; callers may
 * set its viewed flag.
 */
using System;

namespace Core.PushNotification
{
    public interface INotificationMessage : IEquatable<INotificationMessage>
	{
		bool IsEmpty { get; }
		Guid SenderId { get; }
		Guid SubjectId { get; }
		DateTime Timestamp { get; }
		string SenderName { get; }
		string SubjectName { get; }
		string Body { get; }
		bool IsViewed { get; set; }
	}
}
