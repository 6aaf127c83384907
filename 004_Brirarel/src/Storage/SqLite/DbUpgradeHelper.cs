/*
 * Brings an older database schema up to the current version by running ALTER TABLE steps in
 * version order, each step adding columns whose value is NULL in existing rows.
 */
using Android.Database.Sqlite;

namespace Brirarel.Storage.SqLite
{
    public class DbUpgradeHelper
    {
        private const int Version1 = 1;
        private readonly int _currentVersion;

        public DbUpgradeHelper(int currentVersion)
        {
            _currentVersion = currentVersion;
        }

        /// <summary>
        /// Does nothing unless newVersion equals the version given at construction. The steps
        /// chain: from version 1 all four steps run, from version 2 the last three run, and from
        /// version 3 only the 3-to-4 and 4-to-5 steps run.
        /// </summary>
        public void UpgradeDatabase(SQLiteDatabase db, int oldVersion, int newVersion)
        {
            if (newVersion != _currentVersion)
            {
                return;
            }

            // This first step tests for equality rather than less-than, so only a version 1
            // database gets the two server columns added.
            if (oldVersion == Version1)
            {
                UpgradeFromVersion1ToVersion2(db);
            }

            // Each step runs only for the versions below it: re-adding a column that already
            // exists makes ALTER TABLE throw.
            if (oldVersion < 3)
                UpgradeFromVersion2ToVersion3(db);
            if (oldVersion < 4)
                UpgradeFromVersion3ToVersion4(db);
            if (oldVersion < 5)
                UpgradeFromVersion4ToVersion5(db);
        }

        private void UpgradeFromVersion1ToVersion2(SQLiteDatabase db)
        {
            db.ExecSQL($"ALTER TABLE `{ServerTable.DatabaseName}` ADD COLUMN `{ServerTable.ColumnCanPtz}` integer;");
            db.ExecSQL($"ALTER TABLE `{ServerTable.DatabaseName}` " +
                       $"ADD COLUMN `{ServerTable.ColumnCanReceiveSound}` integer;");
        }

        private void UpgradeFromVersion2ToVersion3(SQLiteDatabase db)
        {
            db.ExecSQL($"ALTER TABLE `{CameraTable.DatabaseName}` " +
                       $"ADD COLUMN `{CameraTable.ColumnConfigurationIndex}` integer;");
        }

        private void UpgradeFromVersion3ToVersion4(SQLiteDatabase db)
        {
            db.ExecSQL($"ALTER TABLE `{ServerTable.DatabaseName}` " +
                       $"ADD COLUMN `{ServerTable.ColumnCanGetProfiles}` integer;");
        }

        private void UpgradeFromVersion4ToVersion5(SQLiteDatabase db)
        {
            db.ExecSQL($"ALTER TABLE `{GridTable.DatabaseName}` " +
                       $"ADD COLUMN `{GridTable.ColumnIsServerView}` integer;");
        }
    }
}
