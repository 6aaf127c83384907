// Stand-in for Android.Support.V7.Widget.PopupMenu and SearchView. A shown popup is kept in Standin.UiLog.Popups
// until an item is pressed (MenuItemClick) or it is dismissed; SearchView forwards query and suggestion events.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    public class PopupMenu : Java.Lang.Object
    {
        readonly Standin.Menu menu;

        public PopupMenu(Context context, View anchor) : this(context, anchor, 0) { }
        public PopupMenu(Context context, View anchor, int gravity) { Context = context; Anchor = anchor; Gravity = gravity; menu = new Standin.Menu(context); }
        protected PopupMenu(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public View Anchor { get; }
        public int Gravity { get; set; }
        public IMenu Menu => menu;
        public MenuInflater MenuInflater => new MenuInflater(Context);
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;

        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, menu);
        public void Show() { if (!Standin.UiLog.Popups.Contains(this)) Standin.UiLog.Popups.Add(this); }
        public void Dismiss()
        {
            if (!Standin.UiLog.Popups.Remove(this)) return;
            DismissEvent?.Invoke(this, new DismissEventArgs(this));
        }

        /// <summary>Stand-in: the user presses an item of the shown popup.</summary>
        internal bool PerformItemClick(IMenuItem item)
        {
            var args = new MenuItemClickEventArgs(true, item);
            MenuItemClick?.Invoke(this, args);
            Dismiss();
            return MenuItemClick != null && args.Handled;
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public class DismissEventArgs : EventArgs
        {
            public DismissEventArgs(PopupMenu menu) { Menu = menu; }
            public PopupMenu Menu { get; }
        }
    }

    public class SearchView : LinearLayoutCompat
    {
        IOnQueryTextListener queryListener;
        IOnSuggestionListener suggestionListener;

        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SearchView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Query { get; private set; } = "";
        public string QueryHint { get; set; }
        public CursorAdapter SuggestionsAdapter { get; set; }

        public void SetOnQueryTextListener(IOnQueryTextListener listener) => queryListener = listener;
        public void SetOnSuggestionListener(IOnSuggestionListener listener) => suggestionListener = listener;

        public void SetQuery(string query, bool submit)
        {
            if (query != Query)
            {
                Query = query ?? "";
                queryListener?.OnQueryTextChange(Query);
            }
            // An empty query is submitted too, while the real SearchView only submits when the
            // query text is not empty.
            if (submit) queryListener?.OnQueryTextSubmit(Query);
        }

        /// <summary>Stand-in: the user taps suggestion <paramref name="position"/> of the suggestions list.</summary>
        internal bool ClickSuggestion(int position) => suggestionListener?.OnSuggestionClick(position) ?? false;

        public interface IOnQueryTextListener : IJavaObject
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }

        public interface IOnSuggestionListener : IJavaObject
        {
            bool OnSuggestionClick(int position);
            bool OnSuggestionSelect(int position);
        }
    }
}
