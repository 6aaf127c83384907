/*
 * Opens the app's SQLite database file through Android's SQLiteOpenHelper, creates all seven
 * tables the first time, and hands version changes to DbUpgradeHelper. Foreign key enforcement is
 * switched on for every connection, and the on delete cascade clauses in the table schemas depend
 * on it.
 */
using System;
using System.IO;
using Android.Content;
using Android.Database.Sqlite;
using Manager;

namespace Brirarel.Storage.SqLite
{
    public class DbOpenHelper : SQLiteOpenHelper
    {
        private readonly DbUpgradeHelper _dbUpgradeHelper;
        private const string DbName = "db";
        /// <summary>
        /// Raising this value makes OnUpgrade run for existing databases. DbUpgradeHelper acts only
        /// when its newVersion equals this value, and it needs an upgrade step for each new
        /// version.
        /// </summary>
        private const int CurrentVersion = 5;
        /// <summary>
        /// Each create statement is this prefix, the table name and its GetColumnsQuery list, for
        /// example "create table if not exists grids(...);".
        /// </summary>
        private const string CreateTableCommonQuery = "create table if not exists";

        public DbOpenHelper(Context context) : base(context, GetDbPath(), null, CurrentVersion)
        {
            _dbUpgradeHelper = new DbUpgradeHelper(CurrentVersion);
        }

        /// <summary>
        /// Called when the database is first created. The servers table comes first because the
        /// other tables' foreign keys name it. Any exception is logged and OnCreate returns
        /// normally, leaving in place whatever tables were created before the failure.
        /// </summary>
        public override void OnCreate(SQLiteDatabase db)
        {
            try
            {
                db.ExecSQL(CreateTableCommonQuery + " " + ServerTable.DatabaseName + ServerTable.GetColumnsQuery()
                           + ";");
                db.ExecSQL(CreateTableCommonQuery + " " + GridTable.DatabaseName + GridTable.GetColumnsQuery()
                           + ";");
                db.ExecSQL(CreateTableCommonQuery + " " + CameraTable.DatabaseName + CameraTable.GetColumnsQuery()
                           + ";");
                db.ExecSQL(CreateTableCommonQuery + " " + GridsAndCamerasPivotTable.DatabaseName +
                           GridsAndCamerasPivotTable.GetColumnsQuery()
                           + ";");
                db.ExecSQL(CreateTableCommonQuery + " " + SecurityObjectTable.DatabaseName +
                           SecurityObjectTable.GetColumnsQuery()
                           + ";");
                db.ExecSQL(CreateTableCommonQuery + " " + PushNotificationTable.DatabaseName +
                           PushNotificationTable.GetColumnsQuery()
                           + ";");
                db.ExecSQL(CreateTableCommonQuery + " " + AttachedServersTable.TableName +
                           AttachedServersTable.GetColumnsQuery()
                           + ";");
            }
            catch (Exception e)
            {
                ApplicationManager.Log?.LogError(e, "61A400D0-992F-4F08-8D46-A9FD3C4F61BC",
                    "Ошибка при инициализации базы данных");
            }
        }

        public override void OnOpen(SQLiteDatabase db)
        {
            base.OnOpen(db);
            db.ExecSQL($"PRAGMA foreign_keys = ON;");
        }

        public override void OnConfigure(SQLiteDatabase db)
        {
            base.OnConfigure(db);
            db.ExecSQL($"PRAGMA foreign_keys = ON;");
        }

        public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
        {
            _dbUpgradeHelper.UpgradeDatabase(db, oldVersion, newVersion);
        }

        /// <summary>
        /// Absolute path to a file named by DbName in the Personal special folder; SQLiteOpenHelper
        /// opens the file at that path.
        /// </summary>
        private static string GetDbPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DbName);
        }
    }
}
