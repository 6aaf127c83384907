/*
 * Supplies rows to a cursor-backed search suggestion list. CreateMatrixCursor turns a node list
 * into a two-column cursor of row index and node name, and BindView shows the name column. Count
 * comes from Items, not from the cursor, so the two line up row for row only when the cursor was
 * built from the same list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Core.Helpers.ChannelsTree;
using Java.Lang;

namespace Brirarel.Views.ChannelsTree.Adapters
{
    public class SearchResultsAdapter : CursorAdapter
    {
        /// <summary>
        /// CursorAdapter needs a column with this name.
        /// </summary>
        private const string IdColumnName = "_id";
        private const string TextColumnName = "text";

        public SearchResultsAdapter(Context context, ICursor c, List<TreeNode<ChannelNodeItem>> items) : base(context, c, false)
        {
            Items = items;
        }

        public List<TreeNode<ChannelNodeItem>> Items { get; set; }

        public override void BindView(View view, Context context, ICursor cursor)
        {
            var textView = view.FindViewById<TextView>(Resource.Id.autoCompleteTextView);
            // GetColumnIndexOrThrow throws if the cursor has no text column.
            textView.Text = cursor.GetString(cursor.GetColumnIndexOrThrow(TextColumnName));
        }

        public override int Count => Items.Count;

        public override View NewView(Context context, ICursor cursor, ViewGroup parent)
        {
            return LayoutInflater.From(context).Inflate(Resource.Layout.autocomplete, parent, false);
        }

        public static MatrixCursor CreateMatrixCursor(List<TreeNode<ChannelNodeItem>> items)
        {
            var columns = new[] { IdColumnName, TextColumnName };
            // A single row buffer is reused for every AddRow; both placeholders are overwritten
            // before the first row is added.
            var columnValues = new Java.Lang.Object[] { 0, "default" };
            var mCursor = new MatrixCursor(columns);

            for (var i = 0; i < items.Count; i++)
            {
                // The id is the node's index in items, so id 2 maps back to items[2].
                columnValues[0] = i;
                columnValues[1] = new Java.Lang.String(items.ElementAt(i).Item.Name);
                mCursor.AddRow(columnValues);
            }

            return mCursor;
        }
    }
}
