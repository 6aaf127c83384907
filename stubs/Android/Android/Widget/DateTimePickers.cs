// Stand-in for Android.Widget.DatePicker and TimePicker: the picked date (month 0-based, as on Android) and
// time of day are kept; the host sets them with `type`.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// Date and time of day are plain properties with no change events. The date starts at 1
    /// January 1970 here, while Android's DatePicker starts at the current date.
    /// </summary>
    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DatePicker(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int Year { get; private set; } = 1970;
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; } = 1;

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TimePicker(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TimePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int Hour { get; set; }
        public int Minute { get; set; }
    }
}
