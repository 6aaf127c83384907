/*
 * Stores each server's tree of security objects in SQLite, with rows linked to their server row by
 * foreign key and to their parent row by row id. InsertSecObjects finds the server's row through
 * the ServerTable set by SetServerTable, then walks the tree from the root. For each object,
 * InsertSecObject looks up an existing row by object Guid and server Guid with GetSecObjectCursor.
 * It updates that row or inserts a new one, then recurses into the children with the row id as
 * their parent.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Core.Helpers.ChannelsTree;

namespace Brirarel.Storage.SqLite
{
    /// <summary>
    /// The security objects (channel groups) of each server, keyed by server and object Guid; each
    /// row refers to its parent's row, the root object has none.
    /// </summary>
    public class SecurityObjectTable : SqLiteTable
    {
        public static readonly string ColumnId = "_id";
        public static readonly string ColumnGuid = "guid";
        public static readonly string ColumnName = "name";
        public static readonly string ColumnServerId = "server_id";
        public static readonly string ColumnParentId = "parent_id";

        public static readonly string DatabaseName = "security_objects";

        /// <summary>
        /// Must be set through SetServerTable before InsertSecObjects is called, otherwise that
        /// call dereferences null.
        /// </summary>
        private ServerTable _serverTable;

        public static string GetColumnsQuery()
        {
            // parent_id has no foreign key, while server_id cascades. Where SQLite enforces
            // foreign keys, deleting a server row removes all its objects.
            return "(" +
                   ColumnId + " integer primary key autoincrement, " +
                   ColumnGuid + " text, " +
                   ColumnName + " text, " +
                   ColumnServerId + " integer, " +
                   ColumnParentId + " integer, " +
                   "foreign key(" +
                   ColumnServerId + ") references " +
                   ServerTable.DatabaseName + "(" +
                   ServerTable.ColumnId + ") on delete cascade)";
        }

        public void SetServerTable(ServerTable serverTable)
        {
            _serverTable = serverTable;
        }

        /// <summary>
        /// The rows of the server's security object with this Guid; never null, the caller closes it.
        /// </summary>
        public ICursor GetSecObjectCursor(SQLiteDatabase db, Guid serverId, Guid secObjId)
        {
            // The subquery turns the server Guid into its row id, so an object Guid is matched
            // only within that server. Both Guids are compared as their text form.
            return db.RawQuery($"select * from {DatabaseName} where {ColumnGuid} = ? and {ColumnServerId} in " +
                               $"(select {ServerTable.ColumnId} from {ServerTable.DatabaseName} where {ServerTable.ColumnGuid} = ?)",
                new[] { secObjId.ToString(), serverId.ToString() });
        }

        /// <summary>
        /// Upserts the tree of security objects under the server; objects no longer in the tree stay.
        /// </summary>
        public void InsertSecObjects(SQLiteDatabase db, Guid serverId, XmlSecObjectInfo root)
        {
            var serverCursor = _serverTable.GetServerCursorById(db, serverId);
            try
            {
                // With no root, or no row for the server, nothing is written. The server cursor is
                // still closed by the finally block.
                if (root != null && serverCursor.Count > 0)
                {
                    InsertSecObject(db, serverId, GetId(serverCursor, ServerTable.ColumnId), root, null);
                }
            }
            finally
            {
                serverCursor.Close();
            }
        }

        private void InsertSecObject(SQLiteDatabase db, Guid serverId, int serverDbId, XmlSecObjectInfo secObject, int? parentDbId)
        {
            var cv = new ContentValues();
            cv.Put(ColumnGuid, secObject.Id.ToString());
            cv.Put(ColumnName, secObject.Name);
            cv.Put(ColumnServerId, serverDbId);
            if (parentDbId.HasValue)
            {
                cv.Put(ColumnParentId, parentDbId.Value);
            }
            else
            {
                // Only the root gets a null parent, which marks it as the top of the tree.
                cv.PutNull(ColumnParentId);
            }

            int dbId;
            var cursor = GetSecObjectCursor(db, serverId, secObject.Id);
            try
            {
                // Updating in place keeps the existing row id, so children already pointing at it
                // stay linked.
                if (cursor.Count > 0)
                {
                    dbId = GetId(cursor, ColumnId);
                    db.Update(DatabaseName, cv, $"{ColumnId} = ?", new[] { dbId.ToString() });
                }
                else
                {
                    // The new row id is what the children store as parent_id. For example, a root
                    // inserted as row 5 gives its child parent_id 5.
                    dbId = (int) db.Insert(DatabaseName, null, cv);
                }
            }
            finally
            {
                cursor.Close();
            }

            // The parent row is written before its children, so every child has its parent's row
            // id when it is written. The walk is depth-first.
            foreach (var child in secObject.ChildSecObjects)
            {
                InsertSecObject(db, serverId, serverDbId, child, dbId);
            }
        }
    }
}
