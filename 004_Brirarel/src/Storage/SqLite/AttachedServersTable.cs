/*
 * Stores, for each server row, a list of other servers attached to it, linked through the main
 * server's local integer _id rather than its Guid. Each public method first turns the main
 * server's Guid into that row through ServerTable.GetServerCursorById, and does nothing, or
 * returns an empty list, when the server has no row. A row holds the attached server's Guid as
 * text plus its name and URL. The foreign key with on delete cascade removes these rows when the
 * main server row is deleted, as long as foreign keys are switched on for the connection.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.OS;
using Common.Helpers;
using Brirarel.Models;
using Manager;
using Object = Java.Lang.Object;

namespace Brirarel.Storage.SqLite
{
    public class AttachedServersTable : SqLiteTable
    {
        /// <summary>
        /// Table name that DbOpenHelper uses to create the table; unlike the other tables it is
        /// exposed as TableName, not DatabaseName.
        /// </summary>
        public static readonly string TableName = "attached_servers_table";

        public static readonly string Id = "_id";
        public static readonly string MainServerIdColumn = "main_server_id";
        public static readonly string AttachedServerIdColumn = "attached_server_id";
        public static readonly string AttachedServerNameColumn = "attached_server_name";
        public static readonly string AttachedServerUrlColumn = "attached_server_url";

        /// <summary>
        /// Used only to turn a main server Guid into its local row key; it is supplied once,
        /// through the constructor.
        /// </summary>
        private readonly ServerTable _serverTable;

        public AttachedServersTable(ServerTable serverTable)
        {
            _serverTable = serverTable;
        }

        /// <summary>
        /// Column list in parentheses, appended to the create-table statement; main_server_id holds
        /// the servers table's integer _id, not a Guid.
        /// </summary>
        public static string GetColumnsQuery()
        {
            return "(" +
                   Id + " integer primary key autoincrement, " +
                   AttachedServerIdColumn + " text, " +
                   AttachedServerNameColumn + " text, " +
                   AttachedServerUrlColumn + " text, " +
                   MainServerIdColumn + " integer, " +
                   "foreign key(" +
                   MainServerIdColumn + ") references " +
                   ServerTable.DatabaseName + "(" +
                   ServerTable.ColumnId + ") on delete cascade" +
                   ")";
        }

        /// <summary>
        /// Inserts one row under the main server. Nothing checks for duplicates, so two calls with
        /// the same attachedServerId leave two rows, and GetAttachedServers returns both.
        /// </summary>
        public void AddAttachedServer(SQLiteDatabase db, Guid mainServerId, Guid attachedServerId,
            string attachedServerName, string attachedServerUrl)
        {
            ICursor mainServerCursor = null;

            try
            {
                mainServerCursor = _serverTable.GetServerCursorById(db, mainServerId, Guid.Empty);
                if (mainServerCursor.Count == 0)
                {
                    return;
                }

                var mainServerDbId = GetId(mainServerCursor, ServerTable.ColumnId);
                var cv = new ContentValues();
                // Stored in Guid's default text form, so GetAttachedServerFromCursor can read it
                // back with Guid.Parse.
                cv.Put(AttachedServerIdColumn, attachedServerId.ToString());
                cv.Put(AttachedServerNameColumn, attachedServerName);
                cv.Put(AttachedServerUrlColumn, attachedServerUrl);
                cv.Put(MainServerIdColumn, mainServerDbId);

                db.Insert(TableName, null, cv);
            }
            finally
            {
                // The finally block closes the cursor on every path, including the early return
                // and an exception from Insert.
                mainServerCursor?.Close();
            }
        }

        /// <summary>
        /// Returns a new list that is empty when the main server has no row or nothing is attached
        /// to it; both cursors are closed before the list is handed back.
        /// </summary>
        public IEnumerable<AttachedServerInfo> GetAttachedServers(SQLiteDatabase db, Server server)
        {
            ICursor mainServerCursor = null;
            ICursor attachedServersCursor = null;
            var attachedServers = new List<AttachedServerInfo>();

            try
            {
                // FindServ supplies the Guid used to find the main server's row.
                var mainServerId = server.FindServ;
                mainServerCursor = _serverTable.GetServerCursorById(db, mainServerId, Guid.Empty);
                if (mainServerCursor.Count == 0)
                {
                    return attachedServers;
                }

                var mainServerDbId = GetId(mainServerCursor, ServerTable.ColumnId);
                attachedServersCursor = db.RawQuery($"select * from {TableName} " +
                                                    $"where {MainServerIdColumn} = {mainServerDbId}", null);
                // Count is read once, and the loop reads that many rows, stepping forward after
                // each one unless the cursor is on the last row. With 3 rows it reads row 0 and
                // moves, reads row 1 and moves, then reads row 2 and stops.
                var attachedServersCount = attachedServersCursor.Count;

                if (attachedServersCount == 0)
                {
                    return attachedServers;
                }

                attachedServersCursor.MoveToFirst();

                for (var i = 0; i < attachedServersCount; i++)
                {
                    var attachedServer = GetAttachedServerFromCursor(attachedServersCursor);
                    attachedServers.Add(attachedServer);

                    if (!attachedServersCursor.IsLast)
                    {
                        attachedServersCursor.MoveToNext();
                    }
                }

                return attachedServers;
            }
            finally
            {
                mainServerCursor?.Close();
                attachedServersCursor?.Close();
            }
        }

        /// <summary>
        /// Deletes every attached-server row of the main server and leaves the main server's own
        /// row in place.
        /// </summary>
        public void RemoveAttachedServers(SQLiteDatabase db, Guid mainServerId)
        {
            ICursor mainServerCursor = null;

            try
            {
                mainServerCursor = _serverTable.GetServerCursorById(db, mainServerId, Guid.Empty);
                if (mainServerCursor.Count == 0)
                {
                    return;
                }

                var mainServerDbId = GetId(mainServerCursor, ServerTable.ColumnId);
                
                db.ExecSQL($"delete from {TableName} where {MainServerIdColumn}" +
                           $" = {mainServerDbId}");
            }
            finally
            {
                mainServerCursor?.Close();
            }
        }

        /// <summary>
        /// Builds one AttachedServerInfo from the cursor's current row without moving the cursor;
        /// Guid.Parse throws if the stored id text is null or not a Guid.
        /// </summary>
        private AttachedServerInfo GetAttachedServerFromCursor(ICursor attachedServersCursor)
        {
            var attachedServerIdColumnIndex = attachedServersCursor.GetColumnIndex(AttachedServerIdColumn);
            var attachedServerNameColumnIndex = attachedServersCursor.GetColumnIndex(AttachedServerNameColumn);
            var attachedServerUrlColumnIndex = attachedServersCursor.GetColumnIndex(AttachedServerUrlColumn);
            
            var attachedServerIdString = attachedServersCursor.GetString(attachedServerIdColumnIndex);
            var attachedServerName = attachedServersCursor.GetString(attachedServerNameColumnIndex);
            var attachedServerUrl = attachedServersCursor.GetString(attachedServerUrlColumnIndex);
            var attachedServerId = Guid.Parse(attachedServerIdString);

            return new AttachedServerInfo(attachedServerUrl, attachedServerName, attachedServerId);
        }
    }
}
