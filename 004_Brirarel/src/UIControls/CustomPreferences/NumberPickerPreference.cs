/*
 * Serves as an abstract base for integer preferences edited in a dialog, leaving subclasses to
 * supply the default and the allowed range. CurrentValue reads the persisted integer and stores
 * only values inside MinValue..MaxValue. It also refreshes a value text view found when the row is
 * bound. OnSetInitialValue sends the starting value through the same checked setter, so an
 * out-of-range default is never stored.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.V7.Preferences;
using Android.Util;
using Android.Widget;
using Java.Lang;
using String = System.String;

namespace Brirarel.UIControls.CustomPreferences
{    
    public abstract class NumberPickerPreference : DialogPreference
    {
        TextView _currentValueTextView;

        protected NumberPickerPreference(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => Initialize();

        protected NumberPickerPreference(Context context) : base(context) => Initialize();

        protected NumberPickerPreference(Context context, IAttributeSet attrs) : base(context, attrs) => Initialize();

        protected NumberPickerPreference(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Initialize();

        protected NumberPickerPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) => Initialize();

        public int CurrentValue
        {
            get => GetPersistedInt(DefaultValue);

            // An out-of-range value is dropped, but the label is still refreshed from storage.
            // With MinValue 1 and MaxValue 10, setting 15 keeps the old stored value and shows it
            // again.
            set
            {
                if (CheckValue(value))
                    PersistInt(value);
                if (_currentValueTextView != null)
                {
                    _currentValueTextView.Text = String.Format(" {0}", CurrentValue);
                }
            }
        }

        public abstract int DefaultValue { get; }

        public abstract int MinValue { get; }

        public abstract int MaxValue { get; }

        public override void OnBindViewHolder(PreferenceViewHolder holder)
        {
            base.OnBindViewHolder(holder);

            _currentValueTextView = holder.FindViewById(Resource.Id.currentValueTextView) as TextView;
            // If the widget layout lacks this text view, values are still stored but nothing is
            // displayed.
            if (_currentValueTextView != null)
            {
                _currentValueTextView.Text = String.Format(" {0}", CurrentValue);
            }
        }

        /// <summary>
        /// Falls back to DefaultValue when the XML default attribute is absent.
        /// </summary>
        protected override Java.Lang.Object OnGetDefaultValue(TypedArray aValue, int index) => aValue.GetInteger(index, DefaultValue);

        protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
        {
            if (restorePersistedValue) CurrentValue = GetPersistedInt(DefaultValue);
            else
                CurrentValue = (int)defaultValue;
        }

        void Initialize()
        {
            DialogLayoutResource = Resource.Layout.preference_dialog_number_picker_layout;
            WidgetLayoutResource = Resource.Layout.number_picker_preference_widget_layout;
        }

        /// <summary>
        /// Bounds are inclusive, so MinValue and MaxValue themselves pass; with range 1..10, values
        /// 1 and 10 are accepted and 0 is rejected.
        /// </summary>
        bool CheckValue(int value) => !(value < MinValue || value > MaxValue);
    }
}
