/*
 * Defines the push notification table's columns and writes or wipes its rows. GetColumnsQuery
 * gives the column list in parentheses. InsertNotification adds one row per message, storing Guids
 * as text and the timestamp as a long. DeleteNotifications removes every row.
 */
using Android.Content;
using Android.Database.Sqlite;
using Core.PushNotification;

namespace Brirarel.Storage.SqLite
{
    /// <summary>
    /// Received push notifications, one row per message; the timestamp is stored as DateTime.ToBinary.
    /// </summary>
    public class PushNotificationTable
    {
        /// <summary>
        /// The _id column is an autoincrement primary key, so inserts never set it.
        /// </summary>
        public static readonly string ColumnId = "_id";
        public static readonly string ColumnSenderId = "sender_id";
        public static readonly string ColumnSenderName = "sender_name";
        public static readonly string ColumnSubjectId = "subject_id";
        public static readonly string ColumnSubjectName = "subject_name";
        public static readonly string ColumnTimestamp = "timestamp";
        public static readonly string ColumnBody = "body";
        public static readonly string ColumnIsViewed = "is_viewed";

        /// <summary>
        /// Despite the name, this is the table name used by Insert and Delete.
        /// </summary>
        public static readonly string DatabaseName = "push_notifications";

        /// <summary>
        /// Returns only the parenthesised column definitions, ready to follow the table name in a
        /// create statement.
        /// </summary>
        public static string GetColumnsQuery()
        {
            return "(" +
                   ColumnId + " integer primary key autoincrement, " +
                   ColumnSenderId + " text, " +
                   ColumnSenderName + " text, " +
                   ColumnSubjectId + " text, " +
                   ColumnSubjectName + " text, " +
                   ColumnTimestamp + " integer, " +
                   ColumnBody + " text, " +
                   ColumnIsViewed + " integer)";
        }

        public void InsertNotification(SQLiteDatabase db, INotificationMessage message)
        {
            var cv = new ContentValues();
            cv.Put(ColumnSenderId, message.SenderId.ToString());
            cv.Put(ColumnSenderName, message.SenderName);
            cv.Put(ColumnSubjectId, message.SubjectId.ToString());
            cv.Put(ColumnSubjectName, message.SubjectName);
            // ToBinary keeps the DateTime's Kind with its ticks, and DateTime.FromBinary restores
            // both.
            cv.Put(ColumnTimestamp, message.Timestamp.ToBinary());
            cv.Put(ColumnBody, message.Body);
            // The bool is stored as 1 or 0 in the integer column.
            cv.Put(ColumnIsViewed, message.IsViewed);
            db.Insert(DatabaseName, null, cv);
        }

        public void DeleteNotifications(SQLiteDatabase db)
        {
            // A null where clause deletes all rows.
            db.Delete(DatabaseName, null, null);
        }
    }
}
