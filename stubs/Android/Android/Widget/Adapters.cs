// Stand-in for Android.Widget's adapters and adapter views (ListView, GridView, Spinner): an adapter view asks its
// adapter for a view per item (GetView) when the adapter is set or notifies a change, and keeps them as children.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Adapter views here ask their adapter for one view per item whenever the adapter is set or a
    /// BaseAdapter raises its internal Changed event, reusing old children by index as convert
    /// views. Android instead notifies registered DataSetObserver objects and builds only the rows
    /// in view.
    /// </summary>
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int GetItemViewType(int position);
        int ViewTypeCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource, textViewResourceId;
        internal readonly List<object> Objects;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>()) { }
        internal ArrayAdapter(Context context, int resource, int textViewResourceId, List<object> objects)
        {
            this.context = context; this.resource = resource; this.textViewResourceId = textViewResourceId; Objects = objects;
        }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context => context;
        public override int Count => Objects.Count;
        public override Java.Lang.Object GetItem(int position) => Objects[position] as Java.Lang.Object ?? new Java.Lang.String(Objects[position]?.ToString());
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            var text = textViewResourceId == 0 ? (TextView)view : view.FindViewById<TextView>(textViewResourceId);
            text.Text = Objects[position]?.ToString();
            return view;
        }
        public void Clear() { Objects.Clear(); NotifyDataSetChanged(); }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }
        /// <summary>
        /// The array is copied into a growable list, so Add and Remove work here. On Android an
        /// adapter built from an array wraps it in a fixed-size list, and Add or Remove throws
        /// UnsupportedOperationException.
        /// </summary>
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, 0, objects.Cast<object>().ToList()) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, 0, objects.Cast<object>().ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, objects.Cast<object>().ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, objects.Cast<object>().ToList()) { }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new T GetItem(int position) => (T)Objects[position];
        public void Add(T item) { Objects.Add(item); NotifyDataSetChanged(); }
        public void Remove(T item) { Objects.Remove(item); NotifyDataSetChanged(); }
    }

    public abstract class CursorAdapter : BaseAdapter
    {
        protected CursorAdapter(Context context, ICursor c, bool autoRequery) { Context = context; Cursor = c; }
        protected CursorAdapter(Context context, ICursor c) : this(context, c, false) { }
        protected CursorAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected Context Context { get; private set; }
        public ICursor Cursor { get; private set; }
        public override int Count => Cursor?.Count ?? 0;
        public override Java.Lang.Object GetItem(int position) { Cursor?.MoveToPosition(position); return Cursor as Java.Lang.Object; }
        /// <summary>
        /// Returns the position here. Android's CursorAdapter returns the row's _id column value
        /// and reports HasStableIds as true, which this class leaves false.
        /// </summary>
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Cursor.MoveToPosition(position);
            var v = convertView ?? NewView(Context, Cursor, parent);
            BindView(v, Context, Cursor);
            return v;
        }
        public abstract View NewView(Context context, ICursor cursor, ViewGroup parent);
        public abstract void BindView(View view, Context context, ICursor cursor);
        public virtual ICursor SwapCursor(ICursor newCursor)
        {
            var old = Cursor;
            if (newCursor == old) return null;
            Cursor = newCursor;
            NotifyDataSetChanged();
            return old;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public const int InvalidPosition = -1;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        internal abstract IAdapter RawAdapter { get; }

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        internal void Populate()
        {
            var adapter = RawAdapter;
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            RemoveAllViews();
            if (adapter == null) return;
            // Builds a view for every item, not only the visible ones, and passes the old child at
            // the same index as convertView whatever its view type. Android's ListView builds and
            // recycles only the rows in view.
            for (int i = 0; i < adapter.Count; i++)
            {
                int pos = i;
                var v = adapter.GetView(i, i < old.Count ? old[i] : null, this);
                if (v.Parent is ViewGroup p) p.RemoveView(v);
                AddView(v);
            }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal override IAdapter RawAdapter => adapter;

        public virtual T Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter oldBase) oldBase.Changed -= OnChanged;
                adapter = value;
                if (adapter is BaseAdapter b) b.Changed += OnChanged;
                OnChanged();
            }
        }

        protected virtual void OnChanged() => Populate();
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItemPosition { get; private set; } = InvalidPosition;
        /// <summary>
        /// Keeps one checked position whatever ChoiceMode is. Android ignores this call when
        /// ChoiceMode is None and tracks each checked item in the Multiple modes.
        /// </summary>
        public void SetItemChecked(int position, bool value) { if (value) CheckedItemPosition = position; else if (CheckedItemPosition == position) CheckedItemPosition = InvalidPosition; }
        /// <summary>
        /// Empty here; Android's ListView selects the position and scrolls it into view.
        /// </summary>
        public void SetSelection(int position) { }

        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
            return base.PerformItemClick(view, position, id);
        }
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2, MultipleModal = 3 }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int y = PaddingTop;
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                // Each child gets its LayoutParameters height, or 144 pixels when that is not
                // positive, instead of being measured as in Android's ListView.
                int h = c.LayoutParameters != null && c.LayoutParameters.Height > 0 ? c.LayoutParameters.Height : 48 * 3;
                c.Layout(PaddingLeft, y, r - l - PaddingRight, y + h);
                y += h;
            }
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { NumColumns = Standin.Attrs.GetInt(attrs, "numColumns", 1); }
        protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int NumColumns { get; set; } = 1;
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        int selected = InvalidPosition;

        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SetSelection(int position)
        {
            // Only stores the position; Android's spinner also shows that item and raises
            // ItemSelected.
            if (position == selected) return;
            selected = position;
        }

        protected override void OnChanged()
        {
            base.OnChanged();
            int count = Adapter?.Count ?? 0;
            if (selected >= count || (selected < 0 && count > 0)) SetSelection(count > 0 ? 0 : InvalidPosition);
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
