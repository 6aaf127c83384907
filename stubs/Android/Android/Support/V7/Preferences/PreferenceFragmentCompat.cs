// Stand-in for Android.Support.V7.Preferences.PreferenceFragmentCompat: builds the preference tree from the app's
// xml/<name>.xml (element names as preference classes) and shows it as rows of a RecyclerView (id recycler_view).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Preferences
{
    public abstract class PreferenceFragmentCompat : Fragment
    {
        RecyclerView list;
        Rows rows;

        protected PreferenceFragmentCompat() { }
        protected PreferenceFragmentCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public PreferenceManager PreferenceManager { get; private set; }
        public PreferenceScreen PreferenceScreen { get => PreferenceManager?.PreferenceScreen; set { PreferenceManager.PreferenceScreen = value; Refresh(); } }
        public RecyclerView ListView => list;

        public abstract void OnCreatePreferences(Bundle savedInstanceState, string rootKey);
        /// <summary>
        /// This has an empty body here, so no dialog opens. The library shows its own dialog for
        /// its built-in dialog preferences and throws for any other type.
        /// </summary>
        public virtual void OnDisplayPreferenceDialog(Preference preference) { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            PreferenceManager = new PreferenceManager(Context, this);
            OnCreatePreferences(savedInstanceState, Arguments?.GetString("android.support.v7.preference.PreferenceFragmentCompat.PREFERENCE_ROOT"));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var frame = new FrameLayout(Context);
            list = new RecyclerView(Context) { Id = Standin.ResourceTable.GetId("id", "recycler_view") };
            list.SetLayoutManager(new LinearLayoutManager(Context));
            frame.AddView(list, new ViewGroup.LayoutParams(-1, -1));
            rows = new Rows(this);
            list.SetAdapter(rows);
            return frame;
        }

        public override void OnDestroyView() { base.OnDestroyView(); list = null; rows = null; }

        public void SetPreferencesFromResource(int preferencesResId, string key)
        {
            var root = XDocument.Load(Standin.ResourceTable.GetXmlPath(preferencesResId)).Root;
            var screen = (PreferenceScreen)Standin.Preferences.Build(Context, root, PreferenceManager);
            // A key that matches nothing falls back to the whole screen here, and a match that is
            // not a PreferenceScreen fails the cast. The library throws IllegalArgumentException
            // in both cases.
            if (key != null) screen = (PreferenceScreen)screen.FindPreference(key) ?? screen;
            PreferenceScreen = screen;
        }

        public Preference FindPreference(string key) => PreferenceScreen?.FindPreference(key);

        internal void Refresh() => rows?.NotifyDataSetChanged();

        internal IEnumerable<Preference> Visible()
        {
            IEnumerable<Preference> Walk(PreferenceGroup g)
            {
                foreach (var p in g.Children.Where(p => p.Visible))
                {
                    yield return p;
                    if (p is PreferenceGroup sub && !(p is PreferenceScreen)) foreach (var c in Walk(sub)) yield return c;
                }
            }
            return PreferenceScreen == null ? Enumerable.Empty<Preference>() : Walk(PreferenceScreen);
        }

        sealed class Rows : RecyclerView.Adapter
        {
            readonly PreferenceFragmentCompat fragment;
            List<Preference> items = new List<Preference>();
            public Rows(PreferenceFragmentCompat fragment) { this.fragment = fragment; }

            public override int ItemCount { get { items = fragment.Visible().ToList(); return items.Count; } }
            public override int GetItemViewType(int position) => items[position].WidgetLayoutResource;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var c = parent.Context;
                var row = new LinearLayout(c) { Orientation = Orientation.Horizontal, Clickable = true };
                var texts = new LinearLayout(c) { Orientation = Orientation.Vertical };
                texts.AddView(new TextView(c) { Id = 16908310 });
                texts.AddView(new TextView(c) { Id = 16908304 });
                row.AddView(texts, new LinearLayout.LayoutParams(0, -2, 1));
                var widget = new LinearLayout(c) { Id = 16908312 };
                if (viewType != 0) LayoutInflater.From(c).Inflate(viewType, widget, true);
                row.AddView(widget);
                return new PreferenceViewHolder(row);
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var p = items[position];
                var h = (PreferenceViewHolder)holder;
                p.OnBindViewHolder(h);
                h.ItemView.Tag = null;
                h.ItemView.SetOnClickListener(new Click(p));
            }
        }

        sealed class Click : Java.Lang.Object, View.IOnClickListener
        {
            readonly Preference preference;
            public Click(Preference preference) { this.preference = preference; }
            public void OnClick(View v) => preference.PerformClick();
        }
    }
}
