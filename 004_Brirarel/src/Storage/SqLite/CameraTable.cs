/*
 * Stores cameras per server and writes the grid-to-camera placements kept in
 * GridsAndCamerasPivotTable. Callers address servers and grids by Guid, but the database links
 * them by integer _id, so nearly every method first looks up the server row, and for placements
 * the grid row, then returns quietly or returns null when that row is missing. The ServerTable,
 * GridTable and SecurityObjectTable dependencies come in through setters after construction, and
 * each must be set before any method that uses it runs. Query methods return open cursors that the
 * caller must close, and GetCamerasFromCursor turns a cameras-table cursor into Camera objects.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Common.Helpers;
using Manager;

namespace Brirarel.Storage.SqLite
{
    public class CameraTable : SqLiteTable
    {
        public static readonly string ColumnId = "_id";
        public static readonly string ColumnGuid = "guid";
        public static readonly string ColumnServerId = "server_id";
        public static readonly string ColumnSecObjectId = "security_object_id";
        public static readonly string ColumnName = "camera_name";
        public static readonly string ColumnDisabled = "is_disabled";
        public static readonly string ColumnSoundOn = "is_sound_on";
        public static readonly string ColumnPtzOn = "is_ptz_on";
        public static readonly string ColumnArchiveEnabled = "archive_enabled";
        public static readonly string ColumnRealtimeAllowed = "realtime_allowed";
        public static readonly string ColumnArchiveAllowed = "archive_allowed";
        public static readonly string ColumnMainStreamFormat = "main_stream_format";
        public static readonly string ColumnAlternativeStreamFormat = "alternative_stream_format";
        public static readonly string ColumnMainStreamRotationMode = "main_stream_rotation_mode";
        public static readonly string ColumnAlternativeStreamRotationMode = "alternative_stream_rotation_mode";
        /// <summary>
        /// Camera's position in the server configuration. The version 2 to 3 upgrade adds this
        /// column without a default, so rows written before that upgrade hold NULL here.
        /// </summary>
        public static readonly string ColumnConfigurationIndex = "index_in_configuration";

        public static readonly string DatabaseName = "cameras";

        /// <summary>
        /// Set through SetServerTable, SetGridTable and SetSecurityObjecttable; until then these
        /// fields stay null.
        /// </summary>
        private ServerTable _serverTable;
        private GridTable _gridTable;
        private SecurityObjectTable _securityObjectTable;

        /// <summary>
        /// Column list for the cameras table. server_id cascades when its server is deleted;
        /// security_object_id references security objects without a cascade and may be NULL.
        /// </summary>
        public static string GetColumnsQuery()
        {
            return "(" +
                   ColumnId + " integer primary key autoincrement, " +
                   ColumnServerId + " integer, " +
                   ColumnSecObjectId + " integer, " +
                   ColumnDisabled + " integer, " +
                   ColumnSoundOn + " integer, " +
                   ColumnPtzOn + " integer, " +
                   ColumnArchiveEnabled + " integer, " +
                   ColumnRealtimeAllowed + " integer, " +
                   ColumnArchiveAllowed + " integer, " +
                   ColumnMainStreamFormat + " text, " +
                   ColumnAlternativeStreamFormat + " text, " +
                   ColumnMainStreamRotationMode + " text, " +
                   ColumnAlternativeStreamRotationMode + " text, " +
                   ColumnGuid + " text, " +
                   ColumnName + " text, " +
                   ColumnConfigurationIndex + " integer, " +
                   "foreign key(" +
                   ColumnServerId + ") references " +
                   ServerTable.DatabaseName + "(" +
                   ServerTable.ColumnId + ") on delete cascade, " +
                   "foreign key(" +
                   ColumnSecObjectId + ") references " +
                   SecurityObjectTable.DatabaseName + "(" +
                   SecurityObjectTable.ColumnId + ")" +
                   ")";
        }

        public void SetGridTable(GridTable gridTable)
        {
            _gridTable = gridTable;
        }

        public void SetSecurityObjecttable(SecurityObjectTable securityObjectTable)
        {
            _securityObjectTable = securityObjectTable;
        }

        public void SetServerTable(ServerTable serverTable)
        {
            _serverTable = serverTable;
        }

        /// <summary>
        /// Writes all of a camera's settings. It updates the existing row for this server and
        /// camera Guid, or inserts one when none exists, so repeated calls leave a single row. It
        /// returns without writing when the server has no row.
        /// </summary>
        public void InsertCamera(SQLiteDatabase db, Guid serverId, Guid secObjId,
            Manager.Camera camera, int indexInConfiguration)
        {
            var serverCursor = _serverTable.GetServerCursorById(db, serverId);
            if (serverCursor.Count == 0)
                return;

            var cursor = _securityObjectTable.GetSecObjectCursor(db, serverId, secObjId);
            // -1 means no security object row was found; below it becomes SQL NULL instead of
            // being stored.
            var secObjDbId = -1;
            if (cursor.Count > 0)
            {
                secObjDbId = GetId(cursor, SecurityObjectTable.ColumnId);
            }

            var serverDbId = GetId(serverCursor, ServerTable.ColumnId);

            var cv = new ContentValues();

            cv.Put(ColumnGuid, camera.Id.ToString());
            cv.Put(ColumnServerId, serverDbId);
            cv.Put(ColumnName, camera.Name);
            // Boolean flags are stored as SQLite integers, and GetCamerasFromCursor reads a flag
            // back as true only when its value is 1.
            cv.Put(ColumnDisabled, camera.IsDisabled);
            // Enum values are stored by name through ToString so that GetCamerasFromCursor can
            // restore them with Enum.Parse; if an enum member is renamed, Enum.Parse throws on
            // rows that still hold the old name.
            cv.Put(ColumnAlternativeStreamFormat, camera.AlternativeStreamFormat.ToString());
            cv.Put(ColumnAlternativeStreamRotationMode, camera.AlternativeStreamRotationMode.ToString());
            cv.Put(ColumnArchiveAllowed, camera.AllowedArchive);
            cv.Put(ColumnArchiveEnabled, camera.IsArchivingEnabled);
            cv.Put(ColumnMainStreamFormat, camera.MainStreamFormat.ToString());
            cv.Put(ColumnMainStreamRotationMode, camera.MainStreamRotationMode.ToString());
            cv.Put(ColumnPtzOn, camera.IsPtzOn);
            cv.Put(ColumnRealtimeAllowed, camera.AllowedRealtime);
            cv.Put(ColumnSoundOn, camera.IsSoundOn);
            cv.Put(ColumnConfigurationIndex, indexInConfiguration);
            if (secObjDbId < 0)
            {
                cv.PutNull(ColumnSecObjectId);
            }
            else
            {
                cv.Put(ColumnSecObjectId, secObjDbId);
            }

            // Looking the camera up by server and Guid decides between update and insert. The
            // server was found above, so this cursor is not null here.
            var existingCameras = GetCamera(db, serverId, camera.Id);

            if (existingCameras.Count > 0)
            {
                var cameraDbId = GetId(existingCameras, ColumnId);
                db.Update(DatabaseName, cv, $"{ColumnId} = {cameraDbId}", null);
            }
            else
            {
                db.Insert(DatabaseName, null, cv);
            }

            serverCursor.Close();
            existingCameras.Close();
            cursor.Close();
        }

        /// <summary>
        /// This overload records a placement, not a camera: one pivot row that links a camera Guid
        /// to a position in a grid. It returns without writing when the server or grid has no row,
        /// and it replaces no existing placement, which is why InsertGrid and SwapGrids clear the
        /// old placements first.
        /// </summary>
        public void InsertCamera(SQLiteDatabase db, Guid serverId, Guid gridId,
            int position, Guid cameraId)
        {
            ICursor serverCursor = null;
            ICursor gridCursor = null;

            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId, Guid.Empty);
                if (serverCursor.Count == 0)
                {
                    return;
                }

                gridCursor = _gridTable.GetGridCursorById(db, gridId, serverId);
                if (gridCursor.Count == 0)
                {
                    return;
                }

                var gridDbId = GetId(gridCursor, GridTable.ColumnId);
                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);

                var cv = new ContentValues();
                // The camera is stored as Guid text, not as a cameras-table key, so a placement
                // can exist without a matching camera row.
                cv.Put(GridsAndCamerasPivotTable.ColumnCameraId, cameraId.ToString());
                cv.Put(GridsAndCamerasPivotTable.ColumnGridId, gridDbId);
                cv.Put(GridsAndCamerasPivotTable.ColumnPosition, position);
                cv.Put(GridsAndCamerasPivotTable.ColumnServerId, serverDbId);

                db.Insert(GridsAndCamerasPivotTable.DatabaseName, null, cv);
            }
            finally
            {
                serverCursor?.Close();
                gridCursor?.Close();
            }
        }

        /// <summary>
        /// Returns without deleting when the server has no row. Placements in
        /// GridsAndCamerasPivotTable that hold this camera Guid are not touched.
        /// </summary>
        public void DeleteCamera(SQLiteDatabase db, Guid serverId, Guid cameraId)
        {
            ICursor serverCursor = null;
            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId, Guid.Empty);
                if (serverCursor.Count == 0)
                {
                    return;
                }

                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);

                // Only the camera's row under this server is deleted.
                db.Delete(DatabaseName, $"{ColumnGuid} = ? and {ColumnServerId} = ?", new[] { cameraId.ToString(), serverDbId.ToString() });
            }
            finally
            {
                serverCursor?.Close();
            }
        }

        /// <summary>
        /// Reads every row of a cameras-table cursor into Camera objects, starting from the first
        /// row wherever the cursor stands, and leaves the cursor open for the caller to close. The
        /// security object, server and configuration index columns are not read.
        /// </summary>
        public List<Camera> GetCamerasFromCursor(ICursor cursor)
        {
            var camerasList = new List<Camera>();
            if (cursor.Count == 0)
            {
                return camerasList;
            }

            // Column indexes are looked up once and reused for every row.
            var cameraIdIndex = cursor.GetColumnIndex(ColumnGuid);
            var cameraNameIndex = cursor.GetColumnIndex(ColumnName);
            var alternativeStreamFormatIndex = cursor.GetColumnIndex(ColumnAlternativeStreamFormat);
            var alternativeRotationModeIndex = cursor.GetColumnIndex(ColumnAlternativeStreamRotationMode);
            var allowedArchiveIndex = cursor.GetColumnIndex(ColumnArchiveAllowed);
            var archivingEnabledIndex = cursor.GetColumnIndex(ColumnArchiveEnabled);
            var mainStreamFormatIndex = cursor.GetColumnIndex(ColumnMainStreamFormat);
            var mainRotationModeIndex = cursor.GetColumnIndex(ColumnMainStreamRotationMode);
            var isPtzOnIndex = cursor.GetColumnIndex(ColumnPtzOn);
            var allowedRealtimeIndex = cursor.GetColumnIndex(ColumnRealtimeAllowed);
            var isSoundOnIndex = cursor.GetColumnIndex(ColumnSoundOn);
            var isDisabledIndex = cursor.GetColumnIndex(ColumnDisabled);

            cursor.MoveToFirst();

            // Counted loop over the rows, moving forward after each one unless the cursor is
            // already on the last row.
            for (var _ = 0; _ < cursor.Count; _++)
            {
                // Guid.Parse and Enum.Parse throw on text that is not a valid Guid or enum name,
                // and that ends the whole read.
                var cameraId = Guid.Parse(cursor.GetString(cameraIdIndex));
                var cameraName = cursor.GetString(cameraNameIndex);
                var alternativeStreamFormat =
                    (VideoStreamFormat) Enum.Parse(typeof(VideoStreamFormat),
                        cursor.GetString(alternativeStreamFormatIndex));
                var alternativeRotationMode =
                    (RotationMode) Enum.Parse(typeof(RotationMode), cursor.GetString(alternativeRotationModeIndex));
                var allowedArchive = cursor.GetInt(allowedArchiveIndex) == 1;
                var archivingEnabled = cursor.GetInt(archivingEnabledIndex) == 1;
                var mainStreamFormat =
                    (VideoStreamFormat) Enum.Parse(typeof(VideoStreamFormat), cursor.GetString(mainStreamFormatIndex));
                var mainRotationMode =
                    (RotationMode) Enum.Parse(typeof(RotationMode), cursor.GetString(mainRotationModeIndex));
                var isPtzOn = cursor.GetInt(isPtzOnIndex) == 1;
                var allowedRealtime = cursor.GetInt(allowedRealtimeIndex) == 1;
                var isSoundOn = cursor.GetInt(isSoundOnIndex) == 1;
                var isDisabled = cursor.GetInt(isDisabledIndex) == 1;

                var camera = new Camera(cameraId)
                {
                    Name = cameraName,
                    AlternativeStreamFormat = alternativeStreamFormat,
                    AlternativeStreamRotationMode = alternativeRotationMode,
                    AllowedArchive = allowedArchive,
                    IsArchivingEnabled = archivingEnabled,
                    MainStreamFormat = mainStreamFormat,
                    MainStreamRotationMode = mainRotationMode,
                    IsSoundOn = isSoundOn,
                    IsPtzOn = isPtzOn,
                    AllowedRealtime = allowedRealtime,
                    IsDisabled = isDisabled
                };

                camerasList.Add(camera);

                if (!cursor.IsLast)
                {
                    cursor.MoveToNext();
                }
            }

            return camerasList;
        }
        
        /// <summary>
        /// Returns the pivot-table rows for the grid (camera Guid, position, grid key and server
        /// key), not cameras-table rows, or null when the server or grid has no row. The caller
        /// closes the returned cursor.
        /// </summary>
        public ICursor GetCamerasAttachedToGrid(SQLiteDatabase db, Guid gridId, Guid serverId)
        {
            ICursor gridCursor = null;

            try
            {
                gridCursor = _gridTable.GetGridCursorById(db, gridId, serverId);
                if (gridCursor == null || gridCursor.Count == 0)
                {
                    return null;
                }

                var gridDbId = GetId(gridCursor, GridTable.ColumnId);
                // The finally block closes the grid cursor only after this query has produced its
                // own cursor, so the returned cursor stays usable.
                return db.RawQuery($"select * from {GridsAndCamerasPivotTable.DatabaseName} " +
                                   $"where {GridsAndCamerasPivotTable.ColumnGridId} = {gridDbId}", null);
            }
            finally
            {
                gridCursor?.Close();
            }
        }

        /// <summary>
        /// Returns all cameras-table rows of the server, or null when the server has no row; an
        /// empty cursor means the server has no cameras. The caller must close it.
        /// </summary>
        public ICursor GetCamerasAttachedToServerCursor(SQLiteDatabase db, Guid serverId)
        {
            ICursor serverCursor = null;
            
            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId, Guid.Empty);
                if (serverCursor.Count == 0)
                {
                    return null;
                }

                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);
                return db.RawQuery($"select * from {DatabaseName} where {ColumnServerId} = {serverDbId}", null);
            }
            finally
            {
                serverCursor?.Close();
            }
        }

        /// <summary>
        /// Returns the cameras-table rows for one server and camera Guid, or null when the server
        /// has no row; the caller closes the cursor.
        /// </summary>
        public ICursor GetCamera(SQLiteDatabase db, Guid serverId, Guid cameraId)
        {
            ICursor serverCursor = null;
            
            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId, Guid.Empty);
                if (serverCursor.Count == 0)
                {
                    return null;
                }

                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);
                // The camera Guid is matched in its default text form, the same form InsertCamera
                // stores.
                return db.RawQuery($"select * from {DatabaseName} where {ColumnServerId} = {serverDbId} " +
                                   $"and {ColumnGuid} = \"{cameraId}\"", null);
            }
            finally
            {
                serverCursor?.Close();
            }
        }

        /// <summary>
        /// Deletes all camera rows of the server and leaves its grids and its placements in the
        /// pivot table alone.
        /// </summary>
        public void DeleteServerCameras(SQLiteDatabase db, Guid serverId)
        {
            ICursor serverCursor = null;

            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId, Guid.Empty);
                if (serverCursor.Count == 0)
                {
                    return;
                }

                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);

                db.Delete(DatabaseName, $"{ColumnServerId} = {serverDbId}", null);
            }
            finally
            {
                serverCursor?.Close();
            }
        }

        /// <summary>
        /// Removes all placements of one grid on one server from the pivot table and leaves the
        /// camera and grid rows in place. It returns without deleting when the server or grid has
        /// no row.
        /// </summary>
        public void DeleteGridCameras(SQLiteDatabase db, Guid serverId, UserView grid)
        {
            ICursor serverCursor = null;
            ICursor gridCursor = null;

            try
            {
                serverCursor = _serverTable.GetServerCursorById(db, serverId, Guid.Empty);
                if (serverCursor.Count == 0)
                {
                    return;
                }

                gridCursor = _gridTable.GetGridCursorById(db, grid.Id, serverId);
                if (gridCursor.Count == 0)
                {
                    return;
                }

                var serverDbId = GetId(serverCursor, ServerTable.ColumnId);
                // ServerTable.ColumnId and this class's ColumnServerId hold the same names as
                // GridTable.ColumnId and the pivot table's server column ("_id" and "server_id"),
                // and that match is what lets them address the grid cursor and the pivot table
                // here.
                var gridId = GetId(gridCursor, ServerTable.ColumnId);

                db.Delete(GridsAndCamerasPivotTable.DatabaseName,
                    $"{ColumnServerId} = {serverDbId} AND" +
                    $" {GridsAndCamerasPivotTable.ColumnGridId} = {gridId}", null);
            }
            finally
            {
                serverCursor?.Close();
                gridCursor?.Close();
            }
        }

        /// <summary>
        /// Returns the stored configuration index, or 0 when the server or camera has no row or
        /// when any exception is raised while reading.
        /// </summary>
        public int GetCameraConfigurationIndex(SQLiteDatabase db, Guid serverId, Guid cameraId)
        {
            ICursor cursor = null;

            try
            {
                cursor = GetCamera(db, serverId, cameraId);
                if (cursor != null && cursor.Count > 0)
                {
                    cursor.MoveToFirst();
                    var configurationIndexColumnIndex = cursor.GetColumnIndex(ColumnConfigurationIndex);
                    return cursor.GetInt(configurationIndexColumnIndex);
                }

                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                cursor?.Close();
            }
        }
    }
}
