/*
 * A process-wide singleton that keeps one SQLiteDatabase open and routes server, grid and
 * notification operations to table objects. The constructor wires the server, grid, camera and
 * security-object tables to each other, so each table can reach related tables. Each public
 * operation gets the database through GetDatabase, makes one table call, and logs any exception
 * instead of throwing it; reads then return an empty list or null. LockObj serializes both
 * creating the instance and opening the database.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using static Core.Helpers.SharedLogic;
using Core.PushNotification;
using Manager;
using Brirarel.Interfaces;
using Exception = System.Exception;

namespace Brirarel.Storage.SqLite
{
    public class SQLiteDatabaseManager
    {
        /// <summary>
        /// Shared by Instance and GetDatabase.
        /// </summary>
        private static readonly object LockObj = new object();

        private static SQLiteDatabaseManager _instance;

        /// <summary>
        /// Reused for as long as IsOpen reports true.
        /// </summary>
        private SQLiteDatabase _db;

        /// <summary>
        /// Kept so the old helper can be closed before a new one replaces it.
        /// </summary>
        private DbOpenHelper _dbOpenHelper;

        private readonly PushNotificationTable _pushNotificationTable;
        private readonly ServerTable _serverTable;
        private readonly GridTable _gridTable;

        private SQLiteDatabaseManager()
        {
            _serverTable = new ServerTable();
            _gridTable = new GridTable();
            _pushNotificationTable = new PushNotificationTable();

            // The camera and security-object tables get no field here; they are reachable only
            // through the tables they are wired to.
            var cameraTable = new CameraTable();
            var securityObjectTable = new SecurityObjectTable();

            _serverTable.SetCameraTable(cameraTable);
            _serverTable.SetGridTable(_gridTable);
            _serverTable.SetSecurityObjecttable(securityObjectTable);

            securityObjectTable.SetServerTable(_serverTable);

            _gridTable.SetServerTable(_serverTable);
            _gridTable.SetCameraTable(cameraTable);

            cameraTable.SetSecurityObjecttable(securityObjectTable);
            cameraTable.SetGridTable(_gridTable);
            cameraTable.SetServerTable(_serverTable);
        }

        public static SQLiteDatabaseManager Instance
        {
            get
            {
                // Double-checked: the lock is taken only while no instance exists yet.
                if (_instance == null)
                {
                    lock (LockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new SQLiteDatabaseManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns the cached handle while it is open. Otherwise it closes the old helper and opens
        /// a new writable database. An ObjectDisposedException from touching a disposed handle
        /// leads to the same reopen. Any other failure is logged and yields null, which the callers
        /// below pass on to the table without checking.
        /// </summary>
        public SQLiteDatabase GetDatabase(Context context)
        {
            lock (LockObj)
            {
                try
                {
                    try
                    {
                        if (_db != null && _db.IsOpen)
                        {
                            return _db;
                        }

                        // The context is used only to build the helper; once a handle is cached,
                        // later contexts are ignored.
                        _dbOpenHelper?.Close();
                        _dbOpenHelper = new DbOpenHelper(context);
                        _db = _dbOpenHelper.WritableDatabase;
                    }
                    catch (ObjectDisposedException)
                    {
                        _dbOpenHelper?.Close();
                        _dbOpenHelper = new DbOpenHelper(context);
                        _db = _dbOpenHelper.WritableDatabase;
                    }

                    return _db;
                }
                catch (Exception ex)
                {
                    ApplicationManager.Log.LogError(ex, "64E75C9D-FA8E-4519-B09C-BC0C8707AD1F", "Ошибка при открытии базы данных");
                    return null;
                }
            }
        }

        public void InsertServer(Context context, Server server, bool shouldRemoveNotExistingCameras = true)
        {
            try
            {
                var db = GetDatabase(context);
                _serverTable.InsertServer(db, server, shouldRemoveNotExistingCameras);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "5C22A155-4127-4FFD-B0EA-E45BF0565C11", "Ошибка при сохранении сервера в базу данных");
            }
        }

        public List<Server> GetServers(Context context)
        {
            try
            {
                var db = GetDatabase(context);
                // A failed read gives an empty list rather than null.
                return _serverTable.GetServers(db);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "1FDF8332-9985-4CBF-9B6B-CBDFA121E495", "Ошибка при чтении списка серверов из базы данных");
                return new List<Server>();
            }
        }

        public void DeleteServer(Context context, Guid serverId)
        {
            try
            {
                var db = GetDatabase(context);
                _serverTable.DeleteServer(db, serverId);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "5C22A155-4127-4FFD-B0EA-E45BF0565C11", "Ошибка при удалении сервера из базы данных");
            }
        }

        public void DeleteServers(Context context)
        {
            try
            {
                var db = GetDatabase(context);
                _serverTable.DeleteServers(db);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "5C22A155-4127-4FFD-B0EA-E45BF0565C11", "Ошибка при удалении серверов из базы данных");
            }
        }

        /// <summary>
        /// Takes an already open database and has no catch of its own, so exceptions reach the
        /// caller. The second demo server is added only when Rebranding.IsNovosibirskDemoAvailable
        /// is true; the first is always added.
        /// </summary>
        public void InsertDefaultServers(SQLiteDatabase db)
        {
            if (Rebranding.IsNovosibirskDemoAvailable)
            {
                var transportDemoServer = new Server
                {
                    ServerName = $"{(global::Localization.CustomLocalization.Strings.DemoServerName)} #2",
                    Address = Brirarel.Util.PreferencesHelper.GetAddress(Android.App.Application.Context, "pref_demo_server_2_address", "http://203.0.113.51:8080"),
                    UserName = "root",
                    Password = string.Empty,
                    FindServ = Guid.NewGuid(),
                    IsDemo = true,
                    IsVestaDemo = true
                };

                _serverTable.InsertServer(db, transportDemoServer);
            }

            var server = new Server
            {
                ServerName = $"{(global::Localization.CustomLocalization.Strings.DemoServerName)} #1",
                Address = Brirarel.Util.PreferencesHelper.GetAddress(Android.App.Application.Context, "pref_demo_server_address", "http://demo.videoserver.example"),
                UserName = "root",
                Password = string.Empty,
                FindServ = Guid.NewGuid(),
                IsDemo = true,
                IsVestaDemo = false
            };

            _serverTable.InsertServer(db, server);
        }

        /// <summary>
        /// Wraps the overload above with GetDatabase and exception logging.
        /// </summary>
        public void InsertDefaultServers(Context context)
        {
            try
            {
                var db = GetDatabase(context);
                InsertDefaultServers(db);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "5C22A155-4127-4FFD-B0EA-E45BF0565C11", "Ошибка при добавлении серверов по-умолчанию в базу данных");
            }
        }

        /// <summary>
        /// serverId, senderId and useSenderId are passed unchanged to ServerTable.GetServerById; a
        /// failure returns null.
        /// </summary>
        public Server GetServerById(Context context, Guid serverId, Guid senderId, bool useSenderId = false)
        {
            try
            {
                var db = GetDatabase(context);
                return _serverTable.GetServerById(db, serverId, senderId, useSenderId);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "29FAF784-5201-48C3-9254-C6317FB0E004", "Ошибка при чтении сервера из базы данных");
                return null;
            }
        }

        public void InsertGrid(Context context, Guid serverId, UserView grid)
        {
            try
            {
                var db = GetDatabase(context);
                _gridTable.InsertGrid(db, serverId, grid);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "44092405-6B7C-477A-A2B4-E471406441AA", "Ошибка при добавлении вида в базу данных");
            }
        }

        /// <summary>
        /// Both grids and the server id are passed to GridTable.SwapGrids in a single call.
        /// </summary>
        public void SwapGrids(Context context, UserView firstGrid, UserView secondGrid, Guid serverId)
        {
            try
            {
                var db = GetDatabase(context);
                _gridTable.SwapGrids(db, firstGrid, secondGrid, serverId);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "{8EC5AD17-CB4D-4600-AE2F-4C5A990F5E0B}", "Ошибка при обновлении вида");
            }
        }

        public void DeleteGrid(Context context, Guid serverId, Guid gridId)
        {
            try
            {
                var db = GetDatabase(context);
                _gridTable.DeleteGrid(db, serverId, gridId);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "5C22A155-4127-4FFD-B0EA-E45BF0565C11", "Ошибка при удалении вида из базы данных");
            }
        }

        /// <summary>
        /// The message is passed unchanged to PushNotificationTable.InsertNotification; failures
        /// are only logged.
        /// </summary>
        public void InsertNotification(Context context, INotificationMessage message)
        {
            try
            {
                var db = GetDatabase(context);
                _pushNotificationTable.InsertNotification(db, message);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "5C22A155-4127-4FFD-B0EA-E45BF0565C11", "Ошибка при добавлении уведомления в базу данных");
            }
        }

        public void DeleteNotifications(Context context)
        {
            try
            {
                var db = GetDatabase(context);
                _pushNotificationTable.DeleteNotifications(db);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "5C22A155-4127-4FFD-B0EA-E45BF0565C11", "Ошибка при удалении уведомлений из базы данных");
            }
        }
    }
}
