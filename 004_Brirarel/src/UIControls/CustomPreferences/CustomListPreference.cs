/*
 * Abstract dialog preference that stores an int chosen from a fixed value-to-name map and shows
 * the chosen name as its summary. Subclasses supply the map and the default. The framework calls
 * OnGetDefaultValue and OnSetInitialValue to load the starting value. Setting CurrentValue
 * persists it, updates the summary and notifies the change listener. Initialize sets the dialog
 * layout and loads the localized strings if none are loaded yet.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Support.V7.Preferences;
using Android.Util;
using static Localization.CustomLocalization;

namespace Brirarel.UIControls.CustomPreferences
{
    /// <summary>
    /// Настраиваемый листпреференс, отображающий правильные названия значений.
    /// </summary>
    public abstract class CustomListPreference : DialogPreference
    {
        /// <summary>
        /// Словарь "Значение->название значения"
        /// </summary>
        public abstract Dictionary<int, string> Values { get; set; }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        public abstract int DefaultValue { get; set; }

        /// <summary>
        /// Текущее значение
        /// </summary>
        public int CurrentValue
        {
            get { return GetPersistedInt(DefaultValue); }
            set
            {
                // Values not in the map are ignored silently: nothing is stored, the summary keeps
                // its text and no listener is told.
                if (!Values.ContainsKey(value))
                    return;

                PersistInt(value);
                Summary = Values[value];
                OnPreferenceChangeListener?.OnPreferenceChange(this, value);
            }
        }

        protected CustomListPreference(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        protected CustomListPreference(Context context) : base(context)
        {
        }
        protected CustomListPreference(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
        protected CustomListPreference(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
        protected CustomListPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }


        protected override Java.Lang.Object OnGetDefaultValue(TypedArray aValue, int index)
        {
            // Reads the XML default attribute as an int, and uses the subclass default when the
            // attribute is missing.
            return aValue.GetInteger(index, DefaultValue);
        }

        protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
        {
            if (restorePersistedValue)
            {
                CurrentValue = GetPersistedInt(DefaultValue);
            }
            else
            {
                 CurrentValue = (int)defaultValue;
            }

            // The value that results here must be a key of Values, so DefaultValue must be one
            // too; otherwise the dictionary lookup throws.
            Summary = Values[CurrentValue];
        }

        protected virtual void Initialize (Context context)
        {
            DialogLayoutResource = Resource.Layout.preference_custom_dialog_layout;

            if (Strings == null)
                UpdateStringsFromSettings(context);
        }
    }
}
