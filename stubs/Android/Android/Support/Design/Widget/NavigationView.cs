// Stand-in for Android.Support.Design.Widget.NavigationView: header views above one row (a TextView with the item's
// id and title) for each visible menu item; a tapped row raises NavigationItemSelected. Rows follow the menu at layout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class NavigationView : FrameLayout
    {
        readonly Standin.Menu menu;
        readonly LinearLayout content;
        readonly List<View> headers = new List<View>();
        string shown;

        public NavigationView(Context context) : this(context, null) { }
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            menu = new Standin.Menu(context);
            content = new LinearLayout(context) { Orientation = Orientation.Vertical };
            AddView(content, new LayoutParams(-1, -1));
        }
        protected NavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        public IMenu Menu => menu;

        public View InflateHeaderView(int res)
        {
            var header = LayoutInflater.From(Context).Inflate(res, content, false);
            content.AddView(header, headers.Count);
            headers.Add(header);
            return header;
        }

        public void InflateMenu(int resId) { new MenuInflater(Context).Inflate(resId, menu); RequestLayout(); }

        public void SetCheckedItem(int id) { foreach (var i in menu.Items.Where(i => i.IsCheckable)) i.SetChecked(i.ItemId == id); }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var items = menu.Items.Where(i => i.IsVisible).ToList();
            var key = string.Join("|", items.Select(i => i.ItemId + i.Title));
            if (key != shown)
            {
                shown = key;
                while (content.ChildCount > headers.Count) content.RemoveViewAt(content.ChildCount - 1);
                foreach (var item in items)
                {
                    var row = new TextView(Context) { Id = item.ItemId, Text = item.Title, Clickable = true };
                    // Checks the item before raising the event and ignores Handled afterwards;
                    // Android checks it only when the listener reports the selection handled.
                    row.Click += (s, e) => { if (item.IsCheckable) SetCheckedItem(item.ItemId); NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(true, item)); };
                    content.AddView(row, new LinearLayout.LayoutParams(-1, -2));
                }
            }
            base.OnLayout(changed, l, t, r, b);
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; }
            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }
}
