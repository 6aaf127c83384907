// Stand-in support (not an Android type): a cursor over rows held in a list (query results, MatrixCursor).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Standin
{
    public class ListCursor : Java.Lang.Object, Android.Database.ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows = new List<object[]>();

        public ListCursor(string[] columnNames) { columns = columnNames; }

        internal void Add(object[] row) => rows.Add(row);

        public int Count => rows.Count;
        public int ColumnCount => columns.Length;
        public int Position { get; private set; } = -1;
        public bool IsFirst => Position == 0 && rows.Count > 0;
        public bool IsLast => rows.Count > 0 && Position == rows.Count - 1;
        public bool IsAfterLast => rows.Count == 0 || Position == rows.Count;
        public bool IsClosed { get; private set; }

        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToNext() => MoveToPosition(Position + 1);

        public bool MoveToPosition(int position)
        {
            Position = Math.Max(-1, Math.Min(position, rows.Count));
            return Position >= 0 && Position < rows.Count;
        }

        public int GetColumnIndex(string columnName)
        {
            int dot = columnName.LastIndexOf('.');
            if (dot >= 0) columnName = columnName.Substring(dot + 1);
            return Array.FindIndex(columns, c => string.Equals(c, columnName, StringComparison.OrdinalIgnoreCase));
        }

        public int GetColumnIndexOrThrow(string columnName)
        {
            int i = GetColumnIndex(columnName);
            return i >= 0 ? i : throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
        }

        public string GetColumnName(int columnIndex) => columns[columnIndex];

        public string GetString(int columnIndex)
        {
            var v = Value(columnIndex);
            // Doubles print through .NET invariant formatting, so 1.0 gives "1" and 1E7 gives
            // "10000000", unlike MatrixCursor, where Java's toString gives "1.0" and "1.0E7".
            return v is double d ? d.ToString(CultureInfo.InvariantCulture) : v is byte[] ? throw new InvalidCastException("blob") : v?.ToString();
        }

        public int GetInt(int columnIndex) => (int)GetLong(columnIndex);

        public long GetLong(int columnIndex)
        {
            switch (Value(columnIndex))
            {
                case null: return 0;
                case string s: return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (long)d : 0;
                default: return Convert.ToInt64(Value(columnIndex), CultureInfo.InvariantCulture);
            }
        }

        public bool IsNull(int columnIndex) => Value(columnIndex) == null;

        public void Close() { IsClosed = true; }

        object Value(int columnIndex)
        {
            if (Position < 0 || Position >= rows.Count)
                throw new Android.Database.CursorIndexOutOfBoundsException("Index " + Position + " requested, with a size of " + rows.Count);
            return rows[Position][columnIndex];
        }
    }
}
