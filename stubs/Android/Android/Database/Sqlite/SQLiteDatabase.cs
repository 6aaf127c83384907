// Stand-in for Android.Database.Sqlite.SQLiteDatabase and SQLiteOpenHelper over Microsoft.Data.Sqlite: a database file,
// its schema version in PRAGMA user_version, queries read into list-backed cursors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content;
using Microsoft.Data.Sqlite;

namespace Android.Database.Sqlite
{
    public sealed class SQLiteDatabase : Java.Lang.Object
    {
        readonly SqliteConnection connection;

        internal SQLiteDatabase(string path)
        {
            Path = path;
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path ?? ":memory:", Pooling = false }.ToString());
            connection.Open();
            // Android's SQLite takes double-quoted strings as literals (SQLITE_DBCONFIG_DQS_DML).
            SQLitePCL.raw.sqlite3_db_config(connection.Handle, 1013, 1, out int _);
        }

        public string Path { get; }
        public bool IsOpen => connection.State == System.Data.ConnectionState.Open;

        public int Version
        {
            get => Convert.ToInt32(Command("PRAGMA user_version", null).ExecuteScalar());
            set => ExecSQL("PRAGMA user_version = " + value);
        }

        public void ExecSQL(string sql)
        {
            // Failures in ExecSQL, RawQuery, Update and Delete surface as Microsoft.Data.Sqlite's
            // SqliteException, not Android's SQLiteException, so a catch of the Android type does
            // not see them.
            lock (connection) using (var c = Command(sql, null)) c.ExecuteNonQuery();
        }

        public ICursor RawQuery(string sql, string[] selectionArgs)
        {
            lock (connection)
                using (var c = Command(sql, selectionArgs))
                using (var r = c.ExecuteReader())
                {
                    var cursor = new Standin.ListCursor(Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToArray());
                    while (r.Read())
                    {
                        var row = new object[r.FieldCount];
                        for (int i = 0; i < row.Length; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                        cursor.Add(row);
                    }
                    return cursor;
                }
        }

        public long Insert(string table, string nullColumnHack, ContentValues values)
        {
            try
            {
                var keys = values.Values.Keys.ToArray();
                var sql = keys.Length == 0
                    ? $"INSERT INTO {table} ({nullColumnHack}) VALUES (NULL)"
                    : $"INSERT INTO {table} ({string.Join(",", keys)}) VALUES ({string.Join(",", keys.Select((k, i) => "$v" + i))})";
                lock (connection)
                    using (var c = Command(sql, null, values))
                    {
                        c.ExecuteNonQuery();
                        c.CommandText = "SELECT last_insert_rowid()";
                        c.Parameters.Clear();
                        return (long)c.ExecuteScalar();
                    }
            }
            catch (SqliteException e)
            {
                Android.Util.Log.Error("SQLiteDatabase", "Error inserting " + table + ": " + e.Message);
                return -1;
            }
        }

        public int Update(string table, ContentValues values, string whereClause, string[] whereArgs)
        {
            var keys = values.Values.Keys.ToArray();
            var sql = $"UPDATE {table} SET {string.Join(",", keys.Select((k, i) => k + "=$v" + i))}" + Where(whereClause);
            // Empty values give an SQL syntax error from SQLite here; Android's update throws
            // IllegalArgumentException for empty values before running any SQL.
            lock (connection) using (var c = Command(sql, whereArgs, values)) return c.ExecuteNonQuery();
        }

        public int Delete(string table, string whereClause, string[] whereArgs)
        {
            lock (connection) using (var c = Command("DELETE FROM " + table + Where(whereClause), whereArgs)) return c.ExecuteNonQuery();
        }

        public void Close() => connection.Dispose();

        static string Where(string clause) => string.IsNullOrEmpty(clause) ? "" : " WHERE " + clause;

        /// <summary>A command with the '?' of the SQL bound to args in order (as $a0, $a1 ...) and the values as $v0, $v1 ...</summary>
        SqliteCommand Command(string sql, string[] args, ContentValues values = null)
        {
            var c = connection.CreateCommand();
            if (args != null && args.Length > 0)
            {
                var text = new StringBuilder();
                char quote = '\0';
                int n = 0;
                foreach (char ch in sql)
                {
                    if (quote != '\0') { if (ch == quote) quote = '\0'; }
                    else if (ch == '\'' || ch == '"' || ch == '`') quote = ch;
                    else if (ch == '?') { text.Append("$a").Append(n++); continue; }
                    text.Append(ch);
                }
                sql = text.ToString();
                // Surplus args are bound but never used, with no count check; Android throws
                // IllegalArgumentException when more bind arguments are given than the statement
                // takes.
                for (int i = 0; i < args.Length; i++) c.Parameters.AddWithValue("$a" + i, (object)args[i] ?? DBNull.Value);
            }
            if (values != null)
            {
                int i = 0;
                foreach (var v in values.Values.Values)
                    c.Parameters.AddWithValue("$v" + i++, v is bool b ? (b ? 1 : 0) : v ?? DBNull.Value);
            }
            c.CommandText = sql;
            return c;
        }

        public interface ICursorFactory : Android.Runtime.IJavaObject { }
    }

    public abstract class SQLiteOpenHelper : Java.Lang.Object
    {
        readonly Context context;
        readonly int version;
        SQLiteDatabase database;

        protected SQLiteOpenHelper(Context context, string name, SQLiteDatabase.ICursorFactory factory, int version)
        {
            if (version < 1) throw new Java.Lang.IllegalArgumentException("Version must be >= 1, was " + version);
            this.context = context;
            DatabaseName = name;
            this.version = version;
        }

        public string DatabaseName { get; }
        public SQLiteDatabase WritableDatabase => GetDatabase();

        public virtual void OnConfigure(SQLiteDatabase db) { }
        public abstract void OnCreate(SQLiteDatabase db);
        public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);
        public virtual void OnOpen(SQLiteDatabase db) { }
        public virtual void OnDowngrade(SQLiteDatabase db, int oldVersion, int newVersion) =>
            throw new SQLiteException("Can't downgrade database from version " + oldVersion + " to " + newVersion);

        public void Close()
        {
            lock (this)
            {
                database?.Close();
                database = null;
            }
        }

        SQLiteDatabase GetDatabase()
        {
            lock (this)
            {
                if (database != null && database.IsOpen) return database;
                string path = DatabaseName == null ? null
                    : System.IO.Path.IsPathRooted(DatabaseName) ? DatabaseName : context.GetDatabasePath(DatabaseName).AbsolutePath;
                if (path != null) Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                var db = new SQLiteDatabase(path);
                OnConfigure(db);
                int current = db.Version;
                if (current != version)
                {
                    db.ExecSQL("BEGIN");
                    if (current == 0) OnCreate(db);
                    else if (current > version) OnDowngrade(db, current, version);
                    else OnUpgrade(db, current, version);
                    db.Version = version;
                    db.ExecSQL("COMMIT");
                }
                OnOpen(db);
                return database = db;
            }
        }
    }

    public class SQLiteException : SQLException
    {
        public SQLiteException(string error) : base(error) { }
    }
}
