// Stand-in for Android.Database.ICursor and MatrixCursor: rows held in memory (Standin.ListCursor), positioned before
// the first row as Android does.
namespace Android.Database
{
    public interface ICursor : Android.Runtime.IJavaObject
    {
        int Count { get; }
        int ColumnCount { get; }
        int Position { get; }
        bool IsFirst { get; }
        bool IsLast { get; }
        bool IsAfterLast { get; }
        bool IsClosed { get; }
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetColumnName(int columnIndex);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        bool IsNull(int columnIndex);
        void Close();
    }

    public class MatrixCursor : Standin.ListCursor
    {
        public MatrixCursor(string[] columnNames) : base(columnNames) { }

        public void AddRow(Java.Lang.Object[] columnValues)
        {
            // No check that the row has one value per column, unlike Android, which throws; only
            // Integer stays numeric, other values become their strings.
            var row = new object[columnValues.Length];
            for (int i = 0; i < row.Length; i++)
                row[i] = columnValues[i] is Java.Lang.Integer n ? n.IntValue() : (object)columnValues[i]?.ToString();
            Add(row);
        }
    }

    public class SQLException : Java.Lang.RuntimeException
    {
        public SQLException(string error) : base(error) { }
    }

    public class CursorIndexOutOfBoundsException : Java.Lang.RuntimeException
    {
        public CursorIndexOutOfBoundsException(string message) : base(message) { }
    }
}
