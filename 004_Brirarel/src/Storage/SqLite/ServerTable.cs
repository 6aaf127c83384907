/*
 * Maps Server objects to rows of the servers table and back, and hands each server's security
 * objects, cameras and grids to SecurityObjectTable, CameraTable and GridTable. Rows are found by
 * the guid column, which holds FindServ as text, while the camera table links to a server through
 * the integer _id. InsertServer and every read use the three table helpers without null checks, so
 * the setters must be called before either. Writing saves the server row, then its security
 * objects, removes stale cameras, and saves the cameras with their list index and then the grids.
 * Reading rebuilds the server, sorts its cameras back by that index and attaches its grids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Core.Helpers.ChannelsTree;
using Manager;

namespace Brirarel.Storage.SqLite
{
    /// <summary>
    /// Stored servers, keyed by FindServ as text. A server row owns its cameras, grids and security
    /// objects: deleting it cascades to them.
    /// </summary>
    public class ServerTable : SqLiteTable
    {
        /// <summary>
        /// Integer key that SQLite assigns on insert; camera rows refer to their server by this
        /// value, not by the guid, as the delete in InsertServer shows.
        /// </summary>
        public static readonly string ColumnId = "_id";
        public static readonly string ColumnGuid = "guid";
        public static readonly string ColumnSenderId = "sender_id";
        public static readonly string ColumnName = "server_name";
        public static readonly string ColumnAddress = "address";
        public static readonly string ColumnUserName = "user_name";
        public static readonly string ColumnPassword = "password";
        public static readonly string ColumnPasswordNotHash = "password_not_hash";
        public static readonly string ColumnServerVersion = "server_version";
        /// <summary>
        /// Flag columns are integers: 1 reads back as true, any other number as false, and null
        /// (written only for the three nullable flags) as an unknown value.
        /// </summary>
        public static readonly string ColumnUseSsl = "use_ssl";
        public static readonly string ColumnUseActiveDirectory = "use_active_directory";
        public static readonly string ColumnEnablePush = "enable_push";
        public static readonly string ColumnIsDemo = "is_demo";
        public static readonly string ColumnIsVestaDemo = "is_vesta_demo";
        public static readonly string ColumnCanGetTranscodedVideo = "can_get_transcoded_video";
        public static readonly string ColumnCanPtz = "can_ptz";
        public static readonly string ColumnCanReceiveSound = "can_receive_sound";
        public static readonly string ColumnCanGetProfiles = "can_get_profiles";

        /// <summary>
        /// Name of the table, used in every query here and in the camera delete subquery.
        /// </summary>
        public static readonly string DatabaseName = "servers";

        /// <summary>
        /// Set through the three setters below; each is dereferenced without a check when servers
        /// are written or read.
        /// </summary>
        private CameraTable _cameraTable;
        private GridTable _gridTable;
        private SecurityObjectTable _securityObjectTable;

        /// <summary>
        /// Returns the parenthesized column definitions for a create table statement, with _id as
        /// the autoincrement key and the flags as integers.
        /// </summary>
        public static string GetColumnsQuery()
        {
            return "(" +
                   ColumnId + " integer primary key autoincrement, " +
                   ColumnGuid + " text, " +
                   ColumnSenderId + " text, " +
                   ColumnName + " text, " +
                   ColumnAddress + " text, " +
                   ColumnUserName + " text, " +
                   ColumnPassword + " text, " +
                   ColumnPasswordNotHash + " text, " +
                   ColumnServerVersion + " text, " +
                   ColumnUseSsl + " integer, " +
                   ColumnUseActiveDirectory + " integer, " +
                   ColumnEnablePush + " integer, " +
                   ColumnIsDemo + " integer, " +
                   ColumnIsVestaDemo + " integer, " +
                   ColumnCanGetTranscodedVideo + " integer, " +
                   ColumnCanPtz + " integer, " +
                   ColumnCanReceiveSound + " integer, " +
                   ColumnCanGetProfiles + " integer)";
        }

        public void SetCameraTable(CameraTable cameraTable)
        {
            _cameraTable = cameraTable;
        }

        public void SetGridTable(GridTable gridTable)
        {
            _gridTable = gridTable;
        }

        public void SetSecurityObjecttable(SecurityObjectTable securityObjectTable)
        {
            _securityObjectTable = securityObjectTable;
        }

        /// <summary>
        /// Upserts the server, then its security objects, cameras (in configuration order) and
        /// grids. Stored cameras the server no longer has are removed when asked to.
        /// </summary>
        public void InsertServer(SQLiteDatabase db, Server server, bool shouldRemoveNotExistingCameras = true)
        {
            // FindServ is the identity: it decides between update and insert and is passed to the
            // child tables.
            var serverId = server.FindServ;
            var cv = new ContentValues();
            cv.Put(ColumnGuid, serverId.ToString());
            cv.Put(ColumnSenderId, server.SenderId);
            cv.Put(ColumnName, server.ServerName);
            cv.Put(ColumnAddress, server.Address);
            cv.Put(ColumnUserName, server.UserName);
            cv.Put(ColumnPassword, server.Password);
            cv.Put(ColumnPasswordNotHash, server.PasswordNotHesh);
            // A missing version is stored as null, which ReadServer skips.
            cv.Put(ColumnServerVersion, server.VersionOfServer?.ToString());
            // The nullable flags keep null apart from false, so an unset choice survives a round
            // trip.
            PutNullable(cv, ColumnUseSsl, server.UseSsl);
            PutNullable(cv, ColumnUseActiveDirectory, server.UseActiveDirectory);
            PutNullable(cv, ColumnEnablePush, server.EnablePushNotification);
            cv.Put(ColumnIsDemo, server.IsDemo);
            cv.Put(ColumnIsVestaDemo, server.IsVestaDemo);
            cv.Put(ColumnCanGetTranscodedVideo, server.CanGetTranscodedVideoFromMobileServer);
            cv.Put(ColumnCanPtz, server.CanPtz);
            cv.Put(ColumnCanReceiveSound, server.CanReceiveSound);
            // Without a Capabilities object the profiles flag is stored as false.
            cv.Put(ColumnCanGetProfiles, server.Capabilities?.IsProfilesSupported ?? false);

            // Upsert: if any row has this guid, every such row is updated; otherwise one row is
            // inserted. The cursor is only counted and then closed.
            var serverCursor = GetServerCursorById(db, serverId);
            if (serverCursor.Count > 0)
            {
                db.Update(DatabaseName, cv, $"{ColumnGuid} = ?", new[] { serverId.ToString() });
            }
            else
            {
                db.Insert(DatabaseName, null, cv);
            }
            serverCursor.Close();

            _securityObjectTable.InsertSecObjects(db, serverId, server.SecObjectInfo);

            // A null camera list counts as empty, so when removal is on, every stored camera of
            // this server is deleted.
            var cameras = server.ActiveChannels ?? new List<Camera>();
            if (shouldRemoveNotExistingCameras)
            {
                // A stored camera is stale when no current camera has its id. The delete matches
                // both the camera guid and this server's _id through the subquery, so the same
                // camera guid under another server is left alone.
                foreach (var stored in GetCameras(db, serverId).Where(c => cameras.All(camera => camera.Id != c.Id)))
                {
                    db.Delete(CameraTable.DatabaseName,
                        $"{CameraTable.ColumnGuid} = ? and {CameraTable.ColumnServerId} in " +
                        $"(select {ColumnId} from {DatabaseName} where {ColumnGuid} = ?)",
                        new[] { stored.Id.ToString(), serverId.ToString() });
                }
            }

            // Maps each camera id to the security object that lists it; a camera found in none
            // gets Guid.Empty from TryGetValue.
            var secObjectIds = new Dictionary<Guid, Guid>();
            CollectChannels(server.SecObjectInfo, secObjectIds);
            for (var i = 0; i < cameras.Count; i++)
            {
                secObjectIds.TryGetValue(cameras[i].Id, out var secObjectId);
                // The loop index is saved as the camera's configuration index, and ReadServer
                // orders cameras by it, so list order survives storage. For cameras [A, B, C], A
                // gets 0 and C gets 2.
                _cameraTable.InsertCamera(db, serverId, secObjectId, cameras[i], i);
            }

            // A null Views list writes no grids.
            foreach (var view in server.Views ?? new List<UserView>())
            {
                _gridTable.InsertGrid(db, serverId, view);
            }
        }

        public List<Server> GetServers(SQLiteDatabase db)
        {
            var servers = new List<Server>();
            // Ordering by _id returns servers in the order their rows were first inserted; updates
            // keep a row's _id.
            var cursor = db.RawQuery($"select * from {DatabaseName} order by {ColumnId}", null);
            try
            {
                while (cursor.MoveToNext())
                {
                    servers.Add(ReadServer(db, cursor));
                }
            }
            finally
            {
                cursor.Close();
            }
            return servers;
        }

        /// <summary>
        /// Looks the server up by SenderId when useSenderId is set, else by its id; null when none.
        /// </summary>
        public Server GetServerById(SQLiteDatabase db, Guid serverId, Guid senderId, bool useSenderId)
        {
            // Guid.Empty tells GetServerCursorById to search by guid, so useSenderId with an empty
            // senderId also falls back to the guid lookup.
            var cursor = GetServerCursorById(db, serverId, useSenderId ? senderId : Guid.Empty);
            try
            {
                // Only the first matching row is read.
                return cursor.MoveToNext() ? ReadServer(db, cursor) : null;
            }
            finally
            {
                cursor.Close();
            }
        }

        /// <summary>
        /// The rows of the server with this id, or, when a sender id is given, with that SenderId.
        /// Never null; the caller closes it.
        /// </summary>
        public ICursor GetServerCursorById(SQLiteDatabase db, Guid serverId, Guid senderId = default(Guid))
        {
            // The sender lookup compares the stored SenderId text with senderId.ToString(), the
            // lowercase hyphenated form.
            return senderId == Guid.Empty
                ? db.RawQuery($"select * from {DatabaseName} where {ColumnGuid} = ?", new[] { serverId.ToString() })
                : db.RawQuery($"select * from {DatabaseName} where {ColumnSenderId} = ?", new[] { senderId.ToString() });
        }

        public void DeleteServer(SQLiteDatabase db, Guid serverId)
        {
            db.Delete(DatabaseName, $"{ColumnGuid} = ?", new[] { serverId.ToString() });
        }

        public void DeleteServers(SQLiteDatabase db)
        {
            // A null where clause deletes every row of the table.
            db.Delete(DatabaseName, null, null);
        }

        private Server ReadServer(SQLiteDatabase db, ICursor cursor)
        {
            // Guid.Parse throws if the guid column is null or malformed. The five non-nullable
            // flags map a null column to false through == true.
            var server = new Server
            {
                FindServ = Guid.Parse(GetString(cursor, ColumnGuid)),
                SenderId = GetString(cursor, ColumnSenderId),
                ServerName = GetString(cursor, ColumnName),
                Address = GetString(cursor, ColumnAddress),
                UserName = GetString(cursor, ColumnUserName),
                Password = GetString(cursor, ColumnPassword),
                PasswordNotHesh = GetString(cursor, ColumnPasswordNotHash),
                UseSsl = GetNullableBool(cursor, ColumnUseSsl),
                UseActiveDirectory = GetNullableBool(cursor, ColumnUseActiveDirectory),
                EnablePushNotification = GetNullableBool(cursor, ColumnEnablePush),
                IsDemo = GetNullableBool(cursor, ColumnIsDemo) == true,
                IsVestaDemo = GetNullableBool(cursor, ColumnIsVestaDemo) == true,
                CanGetTranscodedVideoFromMobileServer = GetNullableBool(cursor, ColumnCanGetTranscodedVideo) == true,
                CanPtz = GetNullableBool(cursor, ColumnCanPtz) == true,
                CanReceiveSound = GetNullableBool(cursor, ColumnCanReceiveSound) == true
            };
            // An empty or null version leaves the server's version unset; new Version throws on
            // text it cannot parse.
            var version = GetString(cursor, ColumnServerVersion);
            if (!string.IsNullOrEmpty(version))
            {
                server.SetVerserVersion(new Version(version));
            }

            // OrderBy computes each key once, so the configuration index is looked up once per
            // camera, and cameras come back in the order InsertServer saved them.
            foreach (var camera in GetCameras(db, server.FindServ)
                         .OrderBy(c => _cameraTable.GetCameraConfigurationIndex(db, server.FindServ, c.Id)))
            {
                server.AddActiveChannel(camera);
            }

            server.Views = GetGrids(db, server.FindServ);
            return server;
        }

        private List<Camera> GetCameras(SQLiteDatabase db, Guid serverId)
        {
            // A null cursor from the camera table yields an empty list; otherwise the cursor is
            // closed even when reading throws.
            var cursor = _cameraTable.GetCamerasAttachedToServerCursor(db, serverId);
            if (cursor == null)
            {
                return new List<Camera>();
            }
            try
            {
                return _cameraTable.GetCamerasFromCursor(cursor);
            }
            finally
            {
                cursor.Close();
            }
        }

        private List<UserView> GetGrids(SQLiteDatabase db, Guid serverId)
        {
            var grids = new List<UserView>();
            var gridsCursor = _gridTable.GetGridsAttachedToServer(db, serverId);
            if (gridsCursor == null)
            {
                return grids;
            }
            try
            {
                while (gridsCursor.MoveToNext())
                {
                    // The grid type column holds a Greed member name; Enum.Parse throws on a name
                    // it does not know.
                    var grid = new UserView
                    {
                        Id = Guid.Parse(GetString(gridsCursor, GridTable.ColumnGuid)),
                        Name = GetString(gridsCursor, GridTable.ColumnName),
                        GreedView = (Greed) Enum.Parse(typeof(Greed), GetString(gridsCursor, GridTable.ColumnType)),
                        IsServerView = GetNullableBool(gridsCursor, GridTable.ColumnIsServerView) == true
                    };
                    // For each grid a second cursor lists its cameras; a null cursor leaves the
                    // grid without cameras.
                    var camerasCursor = _cameraTable.GetCamerasAttachedToGrid(db, grid.Id, serverId);
                    while (camerasCursor != null && camerasCursor.MoveToNext())
                    {
                        // Dict maps a position to a camera guid, so a later row with the same
                        // position replaces the earlier one.
                        grid.Dict[camerasCursor.GetInt(camerasCursor.GetColumnIndex(GridsAndCamerasPivotTable.ColumnPosition))] =
                            Guid.Parse(GetString(camerasCursor, GridsAndCamerasPivotTable.ColumnCameraId));
                    }
                    // Each grid's camera cursor is closed before the next grid is read.
                    camerasCursor?.Close();
                    grids.Add(grid);
                }
            }
            finally
            {
                gridsCursor.Close();
            }
            return grids;
        }

        /// <summary>
        /// Walks the security object tree depth first, parent before children, mapping each listed
        /// channel to the object holding it. A channel already mapped keeps its first owner: if
        /// root R and its child S both list channel C, C maps to R. A null node ends that branch.
        /// </summary>
        private static void CollectChannels(XmlSecObjectInfo secObject, Dictionary<Guid, Guid> secObjectIds)
        {
            if (secObject == null)
            {
                return;
            }
            foreach (var channelId in secObject.ChildChannels.Where(id => !secObjectIds.ContainsKey(id)))
            {
                secObjectIds[channelId] = secObject.Id;
            }
            foreach (var child in secObject.ChildSecObjects)
            {
                CollectChannels(child, secObjectIds);
            }
        }

        /// <summary>
        /// Writes the flag or an explicit null, so an update also clears a stored value when the
        /// flag becomes unknown.
        /// </summary>
        private static void PutNullable(ContentValues cv, string column, bool? value)
        {
            if (value.HasValue)
            {
                cv.Put(column, value.Value);
            }
            else
            {
                cv.PutNull(column);
            }
        }

        private static string GetString(ICursor cursor, string column)
        {
            return cursor.GetString(cursor.GetColumnIndex(column));
        }

        /// <summary>
        /// A null column gives null; otherwise only the integer 1 is true, which is how the
        /// booleans written by ContentValues.Put are stored.
        /// </summary>
        private static bool? GetNullableBool(ICursor cursor, string column)
        {
            var index = cursor.GetColumnIndex(column);
            return cursor.IsNull(index) ? (bool?) null : cursor.GetInt(index) == 1;
        }
    }
}
