// Stand-in support (not an Android type): the menus behind IMenu/IMenuItem, built in code or from menu XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace Standin
{
    public class Menu : Java.Lang.Object, ISubMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();
        readonly Context context;

        public Menu(Context context, MenuItem owner = null) { this.context = context; Item = owner; }

        public IMenuItem Item { get; }
        public IReadOnlyList<MenuItem> Items => items;
        /// <summary>Called when one of the menu's items is invoked (by the host) or when the menu changes.</summary>
        public event Action<MenuItem> Changed;

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(this, context, groupId, itemId, order, title);
            int at = items.FindIndex(i => i.Order > order);
            if (at < 0) items.Add(item); else items.Insert(at, item);
            Changed?.Invoke(item);
            return item;
        }
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int titleRes) => Add(0, 0, 0, context.GetString(titleRes));
        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = (MenuItem)Add(groupId, itemId, order, title);
            item.Sub = new Menu(context, item);
            return item.Sub;
        }
        public IMenuItem FindItem(int id)
        {
            foreach (var i in items)
            {
                if (i.ItemId == id) return i;
                var found = i.Sub?.FindItem(id);
                if (found != null) return found;
            }
            return null;
        }
        public IMenuItem GetItem(int index) => items[index];
        public int Size() => items.Count;
        public bool HasVisibleItems => items.Any(i => i.IsVisible);
        /// <summary>
        /// Removes every item with this id (top level only); Android's removeItem removes only the
        /// first item found with that id.
        /// </summary>
        public void RemoveItem(int id) => items.RemoveAll(i => i.ItemId == id);
        public void RemoveGroup(int groupId) => items.RemoveAll(i => i.GroupId == groupId);
        public void Clear() => items.Clear();
        public void SetGroupVisible(int group, bool visible) { foreach (var i in items.Where(i => i.GroupId == group)) i.SetVisible(visible); }
        public void SetGroupEnabled(int group, bool enabled) { foreach (var i in items.Where(i => i.GroupId == group)) i.SetEnabled(enabled); }
        /// <summary>
        /// The exclusive argument is ignored, so checking one item never unchecks the others,
        /// unlike Android, where an exclusive group checks like radio buttons.
        /// </summary>
        public void SetGroupCheckable(int group, bool checkable, bool exclusive) { foreach (var i in items.Where(i => i.GroupId == group)) i.SetCheckable(checkable); }

        /// <summary>Adds the items of a &lt;menu&gt; element (with groups and sub-menus) to a menu.</summary>
        public static void Inflate(Context context, XElement menuElement, IMenu menu, int groupId)
        {
            foreach (var e in menuElement.Elements())
            {
                var attrs = new XmlAttributeSet(e);
                if (e.Name.LocalName == "group") { Inflate(context, e, menu, Attrs.GetId(attrs, "id", 0)); continue; }
                if (e.Name.LocalName != "item") continue;
                // The item's showAsAction attribute and the group element's own attributes
                // (checkableBehavior, visible, enabled) are not read here, unlike MenuInflater,
                // which applies them to each item.
                int id = Attrs.GetId(attrs, "id", 0), order = Attrs.GetInt(attrs, "orderInCategory", 0);
                string title = Attrs.Get(attrs, "title");
                var sub = e.Element("menu");
                IMenuItem item = sub != null ? menu.AddSubMenu(groupId, id, order, title).Item : menu.Add(groupId, id, order, title);
                item.SetVisible(Attrs.GetBool(attrs, "visible", true)).SetEnabled(Attrs.GetBool(attrs, "enabled", true))
                    .SetCheckable(Attrs.GetBool(attrs, "checkable", false)).SetChecked(Attrs.GetBool(attrs, "checked", false));
                int icon = Attrs.GetId(attrs, "icon", 0);
                if (icon != 0) item.SetIcon(icon);
                var actionView = attrs.GetAttributeValue(Platform.AppNamespace, "actionViewClass") ?? Attrs.Raw(attrs, "actionViewClass");
                if (actionView != null) item.SetActionView((View)Activator.CreateInstance(Inflater.Resolve(actionView), context));
                if (sub != null) Inflate(context, sub, ((MenuItem)item).Sub, 0);
            }
        }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        readonly Menu menu;
        readonly Context context;

        internal MenuItem(Menu menu, Context context, int groupId, int itemId, int order, string title)
        {
            this.menu = menu; this.context = context; GroupId = groupId; ItemId = itemId; Order = order; Title = title;
        }

        internal Menu Sub { get; set; }
        public string Title { get; private set; }
        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public Drawable Icon { get; private set; }
        public int IconRes { get; private set; }
        public View ActionView { get; private set; }
        public bool HasSubMenu => Sub != null;
        public ISubMenu SubMenu => Sub;
        public bool IsActionViewExpanded { get; private set; }
        public ShowAsAction ShowAsAction { get; private set; }
        internal Android.Support.V4.View.MenuItemCompat.IOnActionExpandListener ExpandListener { get; set; }

        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetTitle(int title) { Title = context.GetString(title); return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetIcon(int iconRes) { IconRes = iconRes; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public IMenuItem SetActionView(int resId) { ActionView = LayoutInflater.From(context).Inflate(resId, null); return this; }
        public void SetShowAsAction(ShowAsAction actionEnum) => ShowAsAction = actionEnum;
        public IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum) { ShowAsAction = actionEnum; return this; }
        public bool ExpandActionView()
        {
            // Expands even when there is no action view or collapse-action-view flag; Android
            // returns false in that case.
            if (IsActionViewExpanded || ExpandListener?.OnMenuItemActionExpand(this) == false) return false;
            return IsActionViewExpanded = true;
        }
        public bool CollapseActionView()
        {
            if (!IsActionViewExpanded || ExpandListener?.OnMenuItemActionCollapse(this) == false) return false;
            IsActionViewExpanded = false;
            return true;
        }
        public override string ToString() => Title;
    }
}
