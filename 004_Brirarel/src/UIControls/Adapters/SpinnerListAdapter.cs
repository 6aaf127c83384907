/*
 * Adapter for spinner rows. After the base fills icon and name, it sets a second icon that shows
 * whether the item has an id.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Brirarel.UIControls.Adapters
{
    public class SpinnerListAdapter : ListAdapter
    {
        public SpinnerListAdapter(Activity context, List<ListItem> items)
            : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);
            SetSpinnerIcon(view, Items[position]);

            return view;
        }

        protected override int GetListItemsResource()
        {
            return Resource.Layout.spinner_list_layout;
        }

        private void SetSpinnerIcon(View itemView, ListItem item)
        {
            // Guid.Empty, the default when an item is built without an id, gives the red dot; any
            // other id gives the green dot.
            var iconId = item.Id == System.Guid.Empty 
                ? Resource.Drawable.ic_dot_red 
                : Resource.Drawable.ic_dot_green;
            var icon = itemView.FindViewById(Resource.Id.list_spinner_icon) as ImageView;

            icon.SetImageResource(iconId);
        }
    }
}
