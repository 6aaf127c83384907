/*
 * Lists the options of the node dialog with an icon beside each title. The base ArrayAdapter fills
 * the text view from each item's ToString, which returns its Title, and GetView then sets the
 * matching drawable and tints it with the accent color.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Brirarel.Util;
using Brirarel.Views.ChannelsTree.AlertDialogs;

namespace Brirarel.Views.ChannelsTree.Adapters
{
    public class NodeOptionsDialogAdapter : ArrayAdapter<TreeNodeDialogItem>
    {
        private readonly Context _context;
        /// <summary>
        /// The same array is passed to the base, so position indexes both alike.
        /// </summary>
        private readonly TreeNodeDialogItem[] _items;

        public NodeOptionsDialogAdapter(Context context, int resource, int textViewResourceId, TreeNodeDialogItem[] objects) : base(context, resource, textViewResourceId, objects)
        {
            _context = context;
            _items = objects;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);
            // The row layout given as resource must contain an ImageView with this id.
            var imageView = view.FindViewById<ImageView>(Resource.Id.imageView1);

            imageView.SetImageResource(_items[position].DrawableResId);
            imageView.SetColorFilter(AndroidColorUtils.GetColorFromResources(_context, Resource.Color.colorAccent));
            return view;
        }
    }
}
