/*
 * List item for one push notification, holding the message, server and initiator names, ids that
 * default to Guid.Empty, and a timestamp that TimePeriod uses to pick a section.
 */
using System;
using Brirarel.Interfaces;
using Brirarel.UIControls.ViewHolders;

namespace Brirarel.Models
{
    public class PushNotificationModel : ISectionedRecyclerViewItem
    {
        public PushNotificationModel(DateTime timestamp)
        {
            Timestamp = timestamp;
        }

        public PushNotificationModel(string notificationMessage, DateTime timestamp, string serverName,
            string initiatorName)
        {
            NotificationMessage = notificationMessage;
            Timestamp = timestamp;
            ServerName = serverName;
            InitiatorName = initiatorName;
        }

        public string NotificationMessage { get; set; }
        public DateTime Timestamp { get; set; }
        public string ServerName { get; set; }
        public string InitiatorName { get; set; }
        public int ItemType => PushNotificationViewHolder.Type;
        public Guid InitiatorId { get; set; } = Guid.Empty;
        public Guid ServerId { get; set; } = Guid.Empty;
        public Guid Id { get; } = Guid.NewGuid();

        /// <summary>
        /// Compares day, month and year with local DateTime.Now. Example: at 00:30 on the 5th, a
        /// 23:50 stamp from the 4th gives Yesterday, and one from the 3rd gives Earlier. Future
        /// dates other than today also give Earlier.
        /// </summary>
        public TimePeriod TimePeriod
        {
            get
            {
                var today = DateTime.Now;
                if (Timestamp.Day == today.Day)
                {
                    if (Timestamp.Month == today.Month)
                    {
                        if (Timestamp.Year == today.Year)
                        {
                            return TimePeriod.Today;
                        }
                    }
                }

                var yesterday = today.AddDays(-1);
                if (Timestamp.Day == yesterday.Day)
                {
                    if (Timestamp.Month == yesterday.Month)
                    {
                        if (Timestamp.Year == yesterday.Year)
                        {
                            return TimePeriod.Yesterday;
                        }
                    }
                }

                return TimePeriod.Earlier;
            }
        }
    }
}
