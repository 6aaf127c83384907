/*
 * Defines the schema of the table that places cameras in grids: each row links a grid's _id and a
 * server's _id to a camera Guid and its position. Deleting the grid or server row removes its rows
 * by cascade, while the camera is kept only as Guid text with no link to the cameras table.
 * CameraTable writes and reads these rows.
 */
namespace Brirarel.Storage.SqLite
{
    public class GridsAndCamerasPivotTable
    {
        public static readonly string ColumnId = "_id";
        public static readonly string ColumnCameraId = "camera_id";
        public static readonly string ColumnGridId = "grid_id";
        public static readonly string ColumnPosition = "camera_position";
        public static readonly string ColumnServerId = "server_id";

        public static readonly string DatabaseName = "grids_cameras_pivot_table";

        /// <summary>
        /// Column list that DbOpenHelper appends to the create statement; grid_id and server_id
        /// both cascade on delete.
        /// </summary>
        public static string GetColumnsQuery()
        {
            return "(" +
                   ColumnId + " integer primary key autoincrement, " +
                   ColumnCameraId + " text, " +
                   ColumnGridId + " integer, " +
                   ColumnPosition + " integer, " +
                   ColumnServerId + " integer, " +
                   "foreign key(" +
                   ColumnGridId + ") references " +
                   GridTable.DatabaseName + "(" +
                   GridTable.ColumnId + ") on delete cascade, " +
                   "foreign key(" +
                   ColumnServerId + ") references " +
                   ServerTable.DatabaseName + "(" +
                   ServerTable.ColumnId + ") on delete cascade)";
        }
    }
}
