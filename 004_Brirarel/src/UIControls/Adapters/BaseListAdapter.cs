/*
 * List adapter for the options layout. The shared base fills each row's icon and name, and this
 * class then writes the item's Description into the list_item_description text view.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;

namespace Brirarel.UIControls.Adapters
{
    public class BaseListAdapter : ListAdapter
    {
        public BaseListAdapter(Activity context, List<ListItem> items)
            : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);
            SetItemText(view, Items[position].Description, Resource.Id.list_item_description);
            
            return view;
        }

        protected override int GetListItemsResource()
        {
            return Resource.Layout.options_list_layout;
        }
    }
}
