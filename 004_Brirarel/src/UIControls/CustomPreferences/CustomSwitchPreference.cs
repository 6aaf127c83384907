/*
 * Provides a boolean preference drawn with a custom SwitchCompat widget, storing its state through
 * Preference's persisted boolean. Every constructor sets the widget layout. OnSetInitialValue
 * settles the stored value, and OnBindViewHolder finds the switch in that layout and keeps a
 * reference to it. After that, a tap on the switch and a tap on the row both write the new state
 * back. The switch reference is shared state: until a bind has happened it is null and only the
 * stored value changes.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.V7.Preferences;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Widget;
using Java.Lang;
using System;

namespace Brirarel.UIControls.CustomPreferences
{
    public class CustomSwitchPreference : Preference
    {
        SwitchCompat _switch;
        public CustomSwitchPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => Initialize();

        public CustomSwitchPreference(Context context) : base(context) => Initialize();

        public CustomSwitchPreference(Context context, IAttributeSet attrs) : base(context, attrs) => Initialize();

        public CustomSwitchPreference(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Initialize();

        public CustomSwitchPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) => Initialize();

        /// <summary>
        /// Reads fall back to DefaultValue when nothing is stored yet. Writes go straight to
        /// persistent storage.
        /// </summary>
        public bool CurrentValue
        {
            get => GetPersistedBoolean(DefaultValue);
            set => PersistBoolean(value);
        }

        public bool DefaultValue { get; set; }

        /// <summary>
        /// Uses the XML default attribute when present, otherwise DefaultValue.
        /// </summary>
        protected override Java.Lang.Object OnGetDefaultValue(TypedArray aValue, int index) => aValue.GetBoolean(index, DefaultValue);

        protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
        {
            if (restorePersistedValue)
                CurrentValue = GetPersistedBoolean(DefaultValue);
            else
                CurrentValue = (bool) defaultValue;

            // The initial value can arrive before any bind, so the switch is synced only if it
            // already exists.
            if (_switch != null)
                _switch.Checked = CurrentValue;
        }

        public override void OnBindViewHolder(PreferenceViewHolder holder)
        {
            base.OnBindViewHolder(holder);

            _switch = holder.FindViewById(Resource.Id.switchWidget) as SwitchCompat;

            // If the layout has no switchWidget, no switch is shown and row taps leave the stored
            // value unchanged.
            if (_switch == null)
                return;

            _switch.Checked = CurrentValue;

            // When the switch itself is tapped it has already toggled, so its new state is copied
            // into storage.
            _switch.Click += (sender, args) => CurrentValue = _switch.Checked;
        }

        void Initialize()
        {
            WidgetLayoutResource = Resource.Layout.custom_preference_switch_layout;
        }

        protected override void OnClick()
        {
            base.OnClick();

            if (_switch == null)
                return;

            // A tap on the row flips the switch by hand and then persists the result, e.g. false
            // becomes true on both the widget and storage.
            _switch.Checked = !_switch.Checked;
            CurrentValue = _switch.Checked;
        }
    }
}
