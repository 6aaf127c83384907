// Stand-in for Android.Views menus: IMenu/IMenuItem/ISubMenu (kept as lists, see Standin.Menu) and MenuInflater
// reading the app's menu XML.
using System;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    public interface IMenu : IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(string title);
        IMenuItem Add(int titleRes);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        bool HasVisibleItems { get; }
        void RemoveItem(int id);
        void RemoveGroup(int groupId);
        void Clear();
        void SetGroupVisible(int group, bool visible);
        void SetGroupEnabled(int group, bool enabled);
        void SetGroupCheckable(int group, bool checkable, bool exclusive);
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
    }

    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        Drawable Icon { get; }
        View ActionView { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
        bool IsActionViewExpanded { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetActionView(View view);
        IMenuItem SetActionView(int resId);
        void SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
        bool ExpandActionView();
        bool CollapseActionView();
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }
        protected MenuInflater(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Loads the menu XML file from its path on every call, where Android parses compiled
        /// resource XML.
        /// </summary>
        public virtual void Inflate(int menuRes, IMenu menu) =>
            Standin.Menu.Inflate(context, XDocument.Load(Standin.ResourceTable.GetXmlPath(menuRes)).Root, menu, 0);
    }
}
