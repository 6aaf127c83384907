/*
 * Keeps the process-wide push notification log. It is created on first access to Instance and
 * loaded from SerializationUtil at that point. Every change runs under one static lock, writes the
 * whole list back through SaveMessages and then raises OnMessagesChanged with the kind of change,
 * so subscribers are called while the lock is held.
 */
using System.Collections.Generic;
using Core.PushNotification;
using Brirarel.Storage;

namespace Brirarel.Models
{
    public class PushLogModel
    {
        private static readonly object LockObj = new object();

        private static PushLogModel _instance;

        private PushLogModel()
        {
            Messages = new List<INotificationMessage>();
            LoadMessages();
        }

        public static PushLogModel Instance
        {
            get
            {
                lock (LockObj)
                {
                    // Creating the instance under the lock yields a single instance even with
                    // concurrent first reads. The constructor's LoadMessages takes the same lock
                    // again, which works because Monitor locks are reentrant.
                    return _instance ?? (_instance = new PushLogModel());
                }
            }
        }

        public event System.Action<ChangeType> OnMessagesChanged;

        public List<INotificationMessage> Messages { get; set; }

        /// <summary>
        /// Replaces the list with the stored messages. If nothing is stored, the list stays empty
        /// and no event is raised.
        /// </summary>
        public void LoadMessages()
        {
            lock (LockObj)
            {
                Messages.Clear();
                var messages = SerializationUtil.ReadLogMessages();
                if (messages == null)
                {
                    return;
                }
                Messages.AddRange(messages);
                RaiseMessagesChangedEvent(ChangeType.MessageAdded);
            }
        }

        public void AddMessage(INotificationMessage message)
        {
            lock (LockObj)
            {
                // Single messages go to the front, while AddMessages appends at the end.
                Messages.Insert(0, message);
                SaveMessages();
                RaiseMessagesChangedEvent(ChangeType.MessageAdded);
            }
        }

        public void AddMessages(IEnumerable<INotificationMessage> messages)
        {
            lock (LockObj)
            {
                Messages.AddRange(messages);
                SaveMessages();
                RaiseMessagesChangedEvent(ChangeType.MessageAdded);
            }
        }

        public void SetViewedStatus(INotificationMessage message)
        {
            lock (LockObj)
            {
                // Already viewed messages return early, with no save and no event.
                if (message.IsViewed)
                {
                    return;
                }

                message.IsViewed = true;
                SaveMessages();
                RaiseMessagesChangedEvent(ChangeType.ContentChanged);
            }
        }

        public void RemoveMessage(int position)
        {
            lock (LockObj)
            {
                // position must be a valid index, or RemoveAt throws.
                Messages.RemoveAt(position);
                SaveMessages();
                RaiseMessagesChangedEvent(ChangeType.MessageDeleted);
            }
        }

        public void Clear()
        {
            lock (LockObj)
            {
                Messages.Clear();
                SaveMessages();
                RaiseMessagesChangedEvent(ChangeType.MessageDeleted);
            }
        }

        private void RaiseMessagesChangedEvent(ChangeType changeType)
        {
            OnMessagesChanged?.Invoke(changeType);
        }

        private void SaveMessages()
        {
            SerializationUtil.SaveLogMessages(Messages.ToArray());
        }
    }
}
