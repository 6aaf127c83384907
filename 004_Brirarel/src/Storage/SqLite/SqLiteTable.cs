/*
 * A base class for tables. GetId reads an integer column from the cursor's first row.
 */
using Android.Database;

namespace Brirarel.Storage.SqLite
{
    public abstract class SqLiteTable
    {
        protected int GetId(ICursor cursor, string idColumnName)
        {
            var idIndex = cursor.GetColumnIndex(idColumnName);

            cursor.MoveToFirst();
            return cursor.GetInt(idIndex);
        }
    }
}
