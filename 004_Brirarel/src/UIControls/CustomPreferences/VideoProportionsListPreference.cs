/*
 * Defines a three-choice list preference about video proportions whose localized labels are Auto,
 * NotSave and Save, keyed 0 to 2, with key 0 as the default. Every constructor runs Initialize
 * after the base constructor. The JNI-handle constructor receives no context, so it passes the
 * inherited Context property. Initialize calls the base version before assigning Values and
 * DefaultValue.
 */
using Android.Content;
using Android.Runtime;
using static Localization.CustomLocalization;
using System;
using System.Collections.Generic;

namespace Brirarel.UIControls.CustomPreferences
{
    public sealed class VideoProportionsListPreference : CustomListPreference
    {
        public VideoProportionsListPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(
            javaReference, transfer) => Initialize(Context);

        public VideoProportionsListPreference(Context context) : base(context) => Initialize(context);

        public VideoProportionsListPreference(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) => Initialize(context);

        public VideoProportionsListPreference(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Initialize(context);

        public VideoProportionsListPreference(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) => Initialize(context);

        public override Dictionary<int, string> Values { get; set; }
        public override int DefaultValue { get; set; }

        protected override void Initialize(Context context)
        {
            base.Initialize(context);

            // Key 1 maps to the NotSave label and key 2 to Save, so the integer key, not the text,
            // tells the two apart.
            Values = new Dictionary<int, string>
            {
                {0 , Strings.Auto},
                {1 , Strings.NotSave},
                {2 , Strings.Save}
            };

            // The default points at key 0, the Auto entry.
            DefaultValue = 0;
        }
    }
}
