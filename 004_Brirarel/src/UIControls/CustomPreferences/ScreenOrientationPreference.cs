/*
 * Sets up a list preference for screen orientation, offering three localized choices keyed 0 to 2
 * and defaulting to the first. Each constructor calls Initialize after the base constructor; when
 * built from a JNI handle it passes the inherited Context property. Initialize lets the base class
 * initialize before assigning Values and DefaultValue.
 */
using Android.Content;
using Android.Runtime;
using static Localization.CustomLocalization;
using System.Collections.Generic;

namespace Brirarel.UIControls.CustomPreferences
{
    public sealed class ScreenOrientationPreference : CustomListPreference
    {
        public ScreenOrientationPreference(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => Initialize(Context);

        public ScreenOrientationPreference(Context context) : base(context) => Initialize(context);

        public ScreenOrientationPreference(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) => Initialize(context);

        public ScreenOrientationPreference(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Initialize(context);

        public ScreenOrientationPreference(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) => Initialize(context);

        public override Dictionary<int, string> Values { get; set; }
        public override int DefaultValue { get; set; }

        protected override void Initialize(Context context)
        {
            base.Initialize(context);

            // The integer keys identify the choices: 0 is Auto, 1 Portrait and 2 Landscape.
            Values = new Dictionary<int, string>
            {
                {0 , Strings.Auto },
                {1 , Strings.Portrait },
                {2 , Strings.Landscape }
            };

            // The default points at key 0, the Auto entry.
            DefaultValue = 0;
        }
    }
}
