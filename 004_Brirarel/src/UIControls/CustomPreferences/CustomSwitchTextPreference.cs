/*
 * Preference that shows a switch in its widget area and stores a bool. The framework loads the
 * starting value through OnGetDefaultValue and OnSetInitialValue. Each bind caches the switch and
 * its frame and attaches click handlers; a click on either writes the new state through
 * CurrentValue and raises SwitchToggled. Setting CurrentValue persists the value and, once a
 * switch has been bound, moves it to match.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.V7.Preferences;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Brirarel.UIControls.CustomPreferences
{
    public class CustomSwitchTextPreference : Preference
    {
        public event Action<bool> SwitchToggled;

        public bool CurrentValue
        {
            get { return GetPersistedBoolean(DefaultValue); }
            set
            {
                PersistBoolean(value);
                SetSwitchValue(value);
            }
        }

        public bool DefaultValue { get; set; }

        /// <summary>
        /// Cached from the latest bind and null until then, so writes outside the click handlers
        /// check it first; the handlers themselves can only run after a bind.
        /// </summary>
        private SwitchCompat _switch;
        private LinearLayout _layout;

        public CustomSwitchTextPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public CustomSwitchTextPreference(Context context) : base(context)
        {
            Initialize();
        }

        public CustomSwitchTextPreference(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CustomSwitchTextPreference(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public CustomSwitchTextPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        /// <summary>
        /// Runs on every bind; each handler is removed before it is added, so a rebound view keeps
        /// one of each.
        /// </summary>
        public override void OnBindViewHolder(PreferenceViewHolder holder)
        {
            base.OnBindViewHolder(holder);

            _switch = holder.FindViewById(Resource.Id.switchWidget) as SwitchCompat;
            _layout = holder.FindViewById(Resource.Id.switchWidgetFrame) as LinearLayout;

            if (_switch == null || _layout == null)
                return;

            _switch.Checked = CurrentValue;
            _switch.Click -= OnSwitchClick;
            _switch.Click += OnSwitchClick;
            _layout.Click -= OnLayoutClick;
            _layout.Click += OnLayoutClick;
        }

        private void OnSwitchClick(object sender, EventArgs e)
        {
            // The switch has already flipped itself by the time Click fires, so its Checked state
            // is the new value.
            CurrentValue = _switch.Checked;
            SwitchToggled?.Invoke(CurrentValue);
        }

        protected override Java.Lang.Object OnGetDefaultValue(TypedArray aValue, int index)
        {
            return aValue.GetBoolean(index, DefaultValue);
        }

        protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
        {
            if (restorePersistedValue)
            {
                CurrentValue = GetPersistedBoolean(DefaultValue);
            }
            else
            {
                CurrentValue = (bool)defaultValue;
            }

            SetSwitchValue(CurrentValue);

            PreferenceChange += OnPreferenceChanged;
        }

        private void Initialize()
        {
            // Sets the widget layout in which OnBindViewHolder looks for switchWidget and
            // switchWidgetFrame.
            WidgetLayoutResource = Resource.Layout.switch_text_preference_layout;
        }

        /// <summary>
        /// Flips the bound switch whenever PreferenceChange is raised for this preference; it does
        /// not write CurrentValue.
        /// </summary>
        private void OnPreferenceChanged(object sender, PreferenceChangeEventArgs e)
        {
            if (_switch != null)
            {
                _switch.Checked = !_switch.Checked;
            }
        }
        
        private void OnLayoutClick(object sender, EventArgs e)
        {
            // A tap on the frame does not toggle the switch by itself, so the switch is flipped
            // here by hand before the value is stored.
            _switch.Checked = !_switch.Checked;

            CurrentValue = _switch.Checked;
            SwitchToggled?.Invoke(CurrentValue);
        }

        private void SetSwitchValue(bool value)
        {
            if (_switch != null)
            {
                _switch.Checked = value;
            }
        }
    }
}
