/*
 * Empty notification used in place of null: IsEmpty is true, every field returns an empty or
 * minimum value, and it equals only other NullNotificationMessage instances.
 */
using System;

namespace Core.PushNotification
{
    public class NullNotificationMessage : INotificationMessage
	{
		public bool IsEmpty => true;
		bool IEquatable<INotificationMessage>.Equals (INotificationMessage other)
		{
			return other is NullNotificationMessage;
		}

		public Guid SenderId => Guid.Empty;
		public Guid SubjectId => Guid.Empty;
		public DateTime Timestamp => DateTime.MinValue;
		public string SenderName => string.Empty;
		public string SubjectName => string.Empty;
		public string Body => string.Empty;
		public bool IsViewed {
			get => false;
			// Assignments are discarded, so IsViewed always reads false.
			set { }
		}
	}
}
