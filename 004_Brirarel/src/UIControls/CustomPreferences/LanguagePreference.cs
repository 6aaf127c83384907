/*
 * Configures a list preference for the app language by filling the inherited Values map with two
 * localized entries and picking a default. Every constructor runs Initialize after the base
 * constructor. Initialize calls the base version first and then assigns Values and DefaultValue.
 */
using Android.Content;
using Android.Runtime;
using static Localization.CustomLocalization;
using System;
using System.Collections.Generic;

namespace Brirarel.UIControls.CustomPreferences
{
    public sealed class LanguagePreference : CustomListPreference
    {
        /// <summary>
        /// The JNI-handle constructor receives no context, so it passes the inherited Context
        /// property.
        /// </summary>
        public LanguagePreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => Initialize(Context);

        public LanguagePreference(Context context) : base(context) => Initialize(context);

        public LanguagePreference(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) => Initialize(context);

        public LanguagePreference(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Initialize(context);

        public LanguagePreference(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) => Initialize(context);

        public override Dictionary<int, string> Values { get; set; }
        public override int DefaultValue { get; set; }

        protected override void Initialize(Context context)
        {
            base.Initialize(context);

            // Keys are the integers, labels the localized names: key 0 is the Russian label and
            // key 1 the English one.
            Values = new Dictionary<int, string>
            {
                { 0 , Strings.Russian },
                { 1 , Strings.English }
            };
			
            // The default points at key 1, the English entry.
            DefaultValue = 1;
        }
    }
}
