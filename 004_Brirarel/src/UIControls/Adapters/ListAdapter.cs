/*
 * Abstract base for the app's list adapters. It holds the activity and the list of ListItem rows,
 * and a static factory picks a subclass by ListViewType, with BaseListAdapter for any other value.
 * GetView reuses the recycled row when one is given, or else inflates the layout the subclass
 * names in GetListItemsResource, then fills the icon and name. Subclasses call it first and then
 * fill their own extra views through SetItemText.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Brirarel.UIControls.Adapters
{
    /// <summary>
    /// Базовый адаптер списка
    /// </summary>
    public abstract class ListAdapter : BaseAdapter
    {
        private readonly Activity _context;

        /// <summary>
        /// The constructor replaces this with the caller's list reference, so the adapter reads
        /// that same list rather than a copy.
        /// </summary>
        public List<ListItem> Items = new List<ListItem>();

        protected ListAdapter (Activity context, List<ListItem> items)
        {
            _context = context;
            Items = items;
        }

        public static ListAdapter CreateListAdapter (Activity context, List<ListItem> items, 
            ListViewType type)
        {
            switch (type)
            {
                case ListViewType.Servers:
                    return new ServersListAdapter(context, items);
                case ListViewType.Views:
                    return new ViewsListAdapter(context, items);
                case ListViewType.Spinner:
                    return new SpinnerListAdapter(context, items);
                default:
                    return new BaseListAdapter(context, items);
            }
        }

        public override int Count => Items.Count;

        /// <summary>
        /// Returns the position boxed as a Java Integer, not the row's ListItem; GetItemAtPosition
        /// gives the item.
        /// </summary>
        public override Java.Lang.Object GetItem (int position)
        {
            return new Integer(position);
        }

        public override long GetItemId (int position)
        {
            return position;
        }

        public ListItem GetItemAtPosition (int position)
        {
            return Items[position];
        }

        public override View GetView (int position, View convertView, ViewGroup parent)
        {
            var item = Items[position];
            var view = GetItemView(convertView, parent);
            
            SetItemIcon(view, item);
            SetItemText(view, item.Name, Resource.Id.list_item_text);

            return view;
        }

        protected void SetItemText (View itemView, string text, int viewId)
        {
            var textView = itemView.FindViewById(viewId) as TextView;

            textView.SetText(text, TextView.BufferType.Normal);
        }

        /// <summary>
        /// The cast gives null unless the layout root is a LinearLayout, so every row layout needs
        /// that root for the icon and text lookups that follow.
        /// </summary>
        private LinearLayout GetItemView (View convertView, ViewGroup parent)
        {
            var view = convertView ??
                       _context.LayoutInflater.Inflate(GetListItemsResource(), parent, false);

            return view as LinearLayout;
        }

        private void SetItemIcon (View itemView, ListItem item)
        {
            var icon = itemView.FindViewById(Resource.Id.list_item_icon) as ImageView;

            icon.SetImageResource(item.IconId);
        }

        protected abstract int GetListItemsResource ();
    }
}
