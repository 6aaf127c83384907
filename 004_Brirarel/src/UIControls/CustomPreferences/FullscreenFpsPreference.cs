using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Brirarel.UIControls.CustomPreferences
{
    /// <summary>
    /// Frames per second asked for in full screen (1-30, default 10 as PreferencesHelper).
    /// </summary>
    public sealed class FullscreenFpsPreference : NumberPickerPreference
    {
        public FullscreenFpsPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FullscreenFpsPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public override int DefaultValue => 10;
        public override int MinValue => 1;
        public override int MaxValue => 30;
    }
}
