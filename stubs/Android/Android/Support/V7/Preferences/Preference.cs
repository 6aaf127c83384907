// Stand-in for Android.Support.V7.Preferences' Preference family: values persisted to the default shared
// preferences under the preference's key; clicks, change listeners and dialog preferences work as in the library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Preferences
{
    public class Preference : Java.Lang.Object
    {
        string title, summary;
        bool enabled = true, visible = true;

        public Preference(Context context) : this(context, null) { }
        public Preference(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public Preference(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public Preference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            Key = Standin.Attrs.Get(attrs, "key");
            title = Standin.Attrs.Get(attrs, "title");
            summary = Standin.Attrs.Get(attrs, "summary");
            enabled = Standin.Attrs.GetBool(attrs, "enabled", true);
            Persistent = Standin.Attrs.GetBool(attrs, "persistent", true);
            WidgetLayoutResource = Standin.Attrs.GetId(attrs, "widgetLayout", 0);
            var def = Standin.Attrs.Get(attrs, "defaultValue");
            if (def != null) DefaultValue = OnGetDefaultValue(Standin.Preferences.Typed(def), 0);
        }
        protected Preference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; private set; }
        public string Key { get; set; }
        public bool Persistent { get; set; } = true;
        public int Order { get; set; } = int.MaxValue;
        public int WidgetLayoutResource { get; set; }
        public PreferenceGroup Parent { get; internal set; }
        public PreferenceManager PreferenceManager { get; internal set; }
        internal Java.Lang.Object DefaultValue { get; private set; }
        public string Title { get => title; set { title = value; NotifyChanged(); } }
        public string Summary { get => summary; set { summary = value; NotifyChanged(); } }
        public bool Enabled { get => enabled; set { enabled = value; NotifyChanged(); } }
        public bool Visible { get => visible; set { visible = value; NotifyChanged(); } }
        public bool Selectable { get; set; } = true;
        /// <summary>
        /// With no manager this falls back to the default shared preferences; the library gives
        /// null until the preference is attached to a manager.
        /// </summary>
        public ISharedPreferences SharedPreferences => PreferenceManager?.SharedPreferences ?? PreferenceManager.GetDefaultSharedPreferences(Context);
        public IOnPreferenceChangeListener OnPreferenceChangeListener { get; set; }
        public IOnPreferenceClickListener OnPreferenceClickListener { get; set; }
        public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;
        public event EventHandler<PreferenceClickEventArgs> PreferenceClick;

        public void SetTitle(int titleResId) => Title = Context.GetString(titleResId);

        protected virtual Java.Lang.Object OnGetDefaultValue(TypedArray a, int index) => null;
        protected virtual void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue) { }
        protected virtual void OnClick() { }
        public virtual void OnBindViewHolder(PreferenceViewHolder holder)
        {
            if (holder.FindViewById(16908310) is TextView t) t.Text = Title;
            if (holder.FindViewById(16908304) is TextView s) { s.Text = Summary; s.Visibility = string.IsNullOrEmpty(Summary) ? ViewStates.Gone : ViewStates.Visible; }
            holder.ItemView.Enabled = Enabled;
        }
        protected virtual void OnAttachedToHierarchy(PreferenceManager preferenceManager) => PreferenceManager = preferenceManager;
        protected virtual void NotifyChanged() => PreferenceManager?.Fragment?.Refresh();

        internal void Attach(PreferenceManager manager)
        {
            OnAttachedToHierarchy(manager);
            if (!ShouldPersist() || !SharedPreferences.Contains(Key)) { if (DefaultValue != null) OnSetInitialValue(false, DefaultValue); }
            else OnSetInitialValue(true, null);
            if (this is PreferenceGroup g) foreach (var c in g.Children) c.Attach(manager);
        }

        public bool ShouldPersist() => PreferenceManager != null && Persistent && !string.IsNullOrEmpty(Key);

        /// <summary>A tap on the preference's row.</summary>
        public void PerformClick()
        {
            if (!Enabled || !Selectable) return;
            OnClick();
            // Here the click listener and the PreferenceClick event are kept apart: the event is
            // raised only when the listener is absent or returns false.
            if (OnPreferenceClickListener?.OnPreferenceClick(this) == true) return;
            PreferenceClick?.Invoke(this, new PreferenceClickEventArgs(true, this));
        }

        protected bool PersistBoolean(bool value) => Persist(e => e.PutBoolean(Key, value));
        protected bool PersistInt(int value) => Persist(e => e.PutInt(Key, value));
        protected bool GetPersistedBoolean(bool defaultReturnValue) => ShouldPersist() ? SharedPreferences.GetBoolean(Key, defaultReturnValue) : defaultReturnValue;
        protected int GetPersistedInt(int defaultReturnValue) => ShouldPersist() ? SharedPreferences.GetInt(Key, defaultReturnValue) : defaultReturnValue;

        bool Persist(Action<ISharedPreferencesEditor> put)
        {
            if (!ShouldPersist()) return false;
            var editor = SharedPreferences.Edit();
            put(editor);
            editor.Apply();
            return true;
        }

        public override string ToString() => (Title + " " + Summary).Trim();

        public interface IOnPreferenceChangeListener : IJavaObject { bool OnPreferenceChange(Preference preference, Java.Lang.Object newValue); }
        public interface IOnPreferenceClickListener : IJavaObject { bool OnPreferenceClick(Preference preference); }

        public class PreferenceChangeEventArgs : EventArgs
        {
            public PreferenceChangeEventArgs(bool handled, Preference preference, Java.Lang.Object newValue) { Handled = handled; Preference = preference; NewValue = newValue; }
            public bool Handled { get; set; }
            public Preference Preference { get; }
            public Java.Lang.Object NewValue { get; }
        }

        public class PreferenceClickEventArgs : EventArgs
        {
            public PreferenceClickEventArgs(bool handled, Preference preference) { Handled = handled; Preference = preference; }
            public bool Handled { get; set; }
            public Preference Preference { get; }
        }
    }

    public abstract class DialogPreference : Preference
    {
        protected DialogPreference(Context context) : base(context) { }
        protected DialogPreference(Context context, IAttributeSet attrs) : base(context, attrs) { Init(attrs); }
        protected DialogPreference(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(attrs); }
        protected DialogPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Init(attrs); }
        protected DialogPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        void Init(IAttributeSet attrs)
        {
            DialogTitle = Standin.Attrs.Get(attrs, "dialogTitle") ?? Title;
            DialogMessage = Standin.Attrs.Get(attrs, "dialogMessage");
            DialogLayoutResource = Standin.Attrs.GetId(attrs, "dialogLayout", 0);
        }

        public string DialogTitle { get; set; }
        public string DialogMessage { get; set; }
        public int DialogLayoutResource { get; set; }
        protected override void OnClick() => PreferenceManager?.Fragment?.OnDisplayPreferenceDialog(this);
    }

    public class PreferenceGroup : Preference
    {
        readonly List<Preference> children = new List<Preference>();

        public PreferenceGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected PreferenceGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool AddPreference(Preference preference)
        {
            // Unlike the library, which returns true at once for a preference already in the
            // group, this adds it again. Children also stay in insertion order here, since Order
            // is never used to sort them.
            children.Add(preference);
            preference.Parent = this;
            if (PreferenceManager != null) preference.Attach(PreferenceManager);
            NotifyChanged();
            return true;
        }
        public bool RemovePreference(Preference preference)
        {
            bool removed = children.Remove(preference);
            if (removed) { preference.Parent = null; NotifyChanged(); }
            return removed;
        }
        /// <summary>
        /// Removed children keep their Parent here, whereas the library detaches each one and
        /// clears its parent.
        /// </summary>
        public void RemoveAll() { children.Clear(); NotifyChanged(); }
        public Preference FindPreference(string key)
        {
            foreach (var p in children)
            {
                if (p.Key == key) return p;
                if (p is PreferenceGroup g && g.FindPreference(key) is Preference found) return found;
            }
            return null;
        }
        internal IEnumerable<Preference> Children => children;
    }

    public class PreferenceCategory : PreferenceGroup
    {
        public PreferenceCategory(Context context) : base(context, null) { }
        public PreferenceCategory(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected PreferenceCategory(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public sealed class PreferenceScreen : PreferenceGroup
    {
        internal PreferenceScreen(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class PreferenceViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
    {
        internal PreferenceViewHolder(View itemView) : base(itemView) { }
        public View FindViewById(int id) => ItemView.FindViewById(id);
    }

    public class PreferenceManager : Java.Lang.Object
    {
        internal PreferenceManager(Context context, PreferenceFragmentCompat fragment) { Context = context; Fragment = fragment; }

        public Context Context { get; }
        internal PreferenceFragmentCompat Fragment { get; }
        public ISharedPreferences SharedPreferences => GetDefaultSharedPreferences(Context);
        public PreferenceScreen PreferenceScreen { get; internal set; }
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(context);
    }
}
