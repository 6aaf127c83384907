/*
 * Adapter for view rows. After the base fills icon and name, it writes each item's Description
 * into the list_item_description_2 text view of view_list_layout.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;

namespace Brirarel.UIControls.Adapters
{
    public class ViewsListAdapter : ListAdapter
    {
        public ViewsListAdapter(Activity context, List<ListItem> items)
            : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);
            SetItemText(view, Items[position].Description, Resource.Id.list_item_description_2);

            return view;
        }

        protected override int GetListItemsResource()
        {
            return Resource.Layout.view_list_layout;
        }
    }
}
