using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Brirarel.UIControls.Adapters;

namespace Brirarel
{
    /// <summary>
    /// Titled dialog with a list of items; a tap on an item closes it unless a subclass decides otherwise.
    /// </summary>
    public class BaseDialog : Dialog
    {
        private readonly ListAdapter _adapter;

        public BaseDialog(Activity context, string title, List<ListItem> items, ListViewType listViewType) : base(context)
        {
            SetTitle(title);
            _adapter = ListAdapter.CreateListAdapter(context, items, listViewType);
            var listView = new ListView(context) { Adapter = _adapter };
            listView.ItemClick += (sender, args) => ListItemClick(_adapter.GetItemAtPosition(args.Position));
            SetContentView(listView);
        }

        protected virtual void ListItemClick(ListItem selectedItem)
        {
            Dismiss();
        }
    }
}
