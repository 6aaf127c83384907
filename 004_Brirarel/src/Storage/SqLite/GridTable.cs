/*
 * Stores grids (user views) per server and, through CameraTable, the camera placements inside each
 * grid. A grid is found by its Guid together with its server's local _id, and each method first
 * resolves the server, returning quietly or returning null when that row is missing. Saving a grid
 * replaces its row and rebuilds its placements, relying on the pivot table's cascade to drop the
 * old ones; swapping exchanges the stored rows of two grids and rewrites both sets of placements.
 * ServerTable and CameraTable come in through setters and must be set before these methods run,
 * and returned cursors belong to the caller.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.OS;
using Manager;

namespace Brirarel.Storage.SqLite
{
    public class GridTable : SqLiteTable
    {
        public static readonly string ColumnId = "_id";
        public static readonly string ColumnGuid = "guid";
        public static readonly string ColumnName = "name";
        public static readonly string ColumnType = "type";
        public static readonly string ColumnIsServerView = "is_server_view";
        public static readonly string ColumnServerId = "server_id";

        public static readonly string DatabaseName = "grids";

        private ServerTable _serverTable;
        private CameraTable _cameraTable;

        /// <summary>
        /// Column list for the grids table: type holds grid.GreedView as text, and server_id
        /// cascades when its server is deleted.
        /// </summary>
        public static string GetColumnsQuery()
        {
            return "(" +
                   ColumnId + " integer primary key autoincrement, " +
                   ColumnServerId + " integer, " +
                   ColumnGuid + " text, " +
                   ColumnName + " text, " +
                   ColumnType + " text, " +
                   ColumnIsServerView + " integer, " +
                   "foreign key(" +
                   ColumnServerId + ") references " +
                   ServerTable.DatabaseName + "(" +
                   ServerTable.ColumnId + ") on delete cascade)";
        }

        public void SetServerTable(ServerTable serverTable)
        {
            _serverTable = serverTable;
        }

        public void SetCameraTable(CameraTable cameraTable)
        {
            _cameraTable = cameraTable;
        }

        /// <summary>
        /// Saves a grid. Any existing row with the same Guid under this server is deleted first,
        /// then a new row is inserted and one placement is added for each Dict entry. It returns
        /// without writing when the server has no row.
        /// </summary>
        public void InsertGrid(SQLiteDatabase db, Guid serverId, UserView grid)
        {
            ICursor serverCursor = null;
            ICursor gridCursor = null;

            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId);
                if (serverCursor.Count == 0)
                {
                    return;
                }

                // For each entry, the Key becomes the position and the Value becomes the camera
                // Guid passed to CameraTable.InsertCamera below.
                var dictionary = grid.Dict;

                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);
                var cv = GetGridContentValues(grid, serverDbId);

                gridCursor = GetGridCursorById(db, grid.Id, serverId);
                if (gridCursor.Count > 0)
                {
                    // With foreign keys on, deleting the old row also removes its placements
                    // through the pivot table's cascade, so a re-save does not double them. The
                    // new row gets a fresh _id.
                    DeleteGrid(db, serverId, grid.Id);
                }

                db.Insert(DatabaseName, null, cv);

                // Placements must come after the insert, because InsertCamera looks the grid up by
                // Guid and returns without writing if the row is not there yet.
                foreach (var cameraPosition in dictionary)
                {
                    _cameraTable.InsertCamera(db, serverId, grid.Id, cameraPosition.Key, cameraPosition.Value);
                }
            }
            finally
            {
                gridCursor?.Close();
                serverCursor?.Close();
            }
        }

        /// <summary>
        /// Deletes the grid row for this Guid under the server, and its placements go with it by
        /// cascade. It returns without deleting when the server has no row.
        /// </summary>
        public void DeleteGrid(SQLiteDatabase db, Guid serverId, Guid gridId)
        {
            ICursor serverCursor = null;
            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId);
                if (serverCursor.Count == 0)
                {
                    return;
                }

                // Reads the server's _id from the first row of the server cursor.
                serverCursor.MoveToFirst();
                var idColumnIndex = serverCursor.GetColumnIndex(ServerTable.ColumnId);
                var serverDbId = serverCursor.GetInt(idColumnIndex);

                db.Delete(DatabaseName, $"{ColumnGuid} = \"{gridId}\" and " +
                                        $"{ColumnServerId} = {serverDbId}", null);
            }
            finally
            {
                serverCursor?.Close();
            }
        }

        /// <summary>
        /// Returns all grid rows of the server, or null when the server has no row; the caller
        /// closes the cursor.
        /// </summary>
        public ICursor GetGridsAttachedToServer(SQLiteDatabase db, Guid serverId)
        {
            ICursor serverCursor = null;

            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId);
                if (serverCursor.Count == 0)
                {
                    return null;
                }

                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);
                return db.RawQuery($"select * from {DatabaseName} where {ColumnServerId} = {serverDbId}",
                    null);
            }
            finally
            {
                serverCursor?.Close();
            }
        }

        /// <summary>
        /// Returns the grid rows that match the Guid under the server, possibly none, or null when
        /// the server has no row; the caller closes the cursor.
        /// </summary>
        public ICursor GetGridCursorById(SQLiteDatabase db, Guid gridId, Guid serverId)
        {
            ICursor serverCursor = null;
            
            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId);
                if (serverCursor.Count == 0)
                {
                    return null;
                }

                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);
            
                return db.RawQuery($"select * from {DatabaseName} " +
                                   $"where {ColumnGuid} = \"{gridId}\" " +
                                   $"and {ColumnServerId} = {serverDbId}", null);
            }
            finally
            {
                serverCursor?.Close();
            }
        }

        /// <summary>
        /// Exchanges the stored rows of two grids on the same server: each grid's data is written
        /// into the row the other one held, so their _id values trade places. Nothing changes if
        /// either grid or the server has no row.
        /// </summary>
        public void SwapGrids(SQLiteDatabase db, UserView firstGrid, UserView secondGrid, Guid serverId)
        {
            ICursor firstGridCursor = null;
            ICursor secondGridCursor = null;
            ICursor serverCursor = null;

            try
            {
                firstGridCursor = GetGridCursorById(db, firstGrid.Id, serverId);
                if (firstGridCursor.Count == 0)
                {
                    return;
                }

                secondGridCursor = GetGridCursorById(db, secondGrid.Id, serverId);
                if (secondGridCursor.Count == 0)
                {
                    return;
                }

                serverCursor = _serverTable.GetServerCursorById(db, serverId);
                if (serverCursor.Count == 0)
                {
                    return;
                }

                var firstGridDbId = GetId(firstGridCursor, ColumnId);
                var secondGridDbId = GetId(secondGridCursor, ColumnId);
                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);

                var firstContentValues = GetGridContentValues(firstGrid, serverDbId);
                var secondContentValues = GetGridContentValues(secondGrid, serverDbId);

                // Example: the first grid sits in _id 3 and the second in _id 7. The first grid's
                // values go into row 7, and the second grid's go into row 3.
                var whereStatement = $"{ColumnId} = ?";

                var firstStatement = new[] {secondGridDbId.ToString()};
                var secondStatement = new[] {firstGridDbId.ToString()};

                db.Update(DatabaseName, firstContentValues, whereStatement, firstStatement);
                db.Update(DatabaseName, secondContentValues, whereStatement, secondStatement);

                // Placements still point at the old row ids. Looking each grid up again (first now
                // at 7, second at 3) clears both old sets, and the loops below rebuild them from
                // Cameras against the new ids.
                _cameraTable.DeleteGridCameras(db, serverId, firstGrid);
                _cameraTable.DeleteGridCameras(db, serverId, secondGrid);

                foreach (var cameraPosition in firstGrid.Cameras)
                {
                    _cameraTable.InsertCamera(db, serverId, firstGrid.Id, cameraPosition.Key,
                        cameraPosition.Value);
                }
            
                foreach (var cameraPosition in secondGrid.Cameras)
                {
                    _cameraTable.InsertCamera(db, serverId, secondGrid.Id, cameraPosition.Key,
                        cameraPosition.Value);
                }
            }
            finally
            {
                firstGridCursor?.Close();
                secondGridCursor?.Close();
                serverCursor?.Close();
            }
        }

        /// <summary>
        /// Builds the values used by both InsertGrid and SwapGrids. _id is left out, so an insert
        /// gets a new key and an update keeps the target row's key.
        /// </summary>
        private ContentValues GetGridContentValues(UserView grid, int serverDbId)
        {
            var gridContentValues = new ContentValues();
            gridContentValues.Put(ColumnName, grid.Name);
            gridContentValues.Put(ColumnGuid, grid.Id.ToString());
            gridContentValues.Put(ColumnType, grid.GreedView.ToString());
            gridContentValues.Put(ColumnServerId, serverDbId);
            gridContentValues.Put(ColumnIsServerView, grid.IsServerView);

            return gridContentValues;
        }
    }
}
