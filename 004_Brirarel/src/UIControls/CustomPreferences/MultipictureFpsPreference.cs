using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Brirarel.UIControls.CustomPreferences
{
    /// <summary>
    /// Frames per second asked for in the multipicture grid (1-10, default 4 as PreferencesHelper).
    /// </summary>
    public sealed class MultipictureFpsPreference : NumberPickerPreference
    {
        public MultipictureFpsPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MultipictureFpsPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public override int DefaultValue => 4;
        public override int MinValue => 1;
        public override int MaxValue => 10;
    }
}
