// Stand-in for Android.Widget's two-state buttons (CompoundButton, CheckBox, RadioButton, Switch, ToggleButton) and RadioGroup:
// setting Checked raises CheckedChange on a real change; a click toggles.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// Two-state buttons flip Checked on click and raise CheckedChange only on a real change. A
    /// button inside a RadioGroup reports a check to it, and the group unchecks the previously
    /// checked child and raises its own CheckedChange.
    /// </summary>
    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            isChecked = Standin.Attrs.GetBool(attrs, "checked", false);
        }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public Drawable ButtonDrawable { get; private set; }
        public int ButtonDrawableResource { get; private set; }

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                RefreshDrawableState();
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.ChildChecked(this, value);
            }
        }

        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick()
        {
            Toggle();
            bool handled = base.PerformClick();
            return handled;
        }
        public void SetButtonDrawable(int resId) => ButtonDrawableResource = resId;
        public void SetButtonDrawable(Drawable drawable) => ButtonDrawable = drawable;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void Toggle() { if (!Checked) base.Toggle(); }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Switch(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ToggleButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string TextOn { get; set; }
        public string TextOff { get; set; }
        /// <summary>
        /// TextOn and TextOff start null here, so a state change sets Text to null until both are
        /// assigned; Android's ToggleButton defaults them to ON and OFF.
        /// </summary>
        public override bool Checked { get => base.Checked; set { Text = value ? TextOn : TextOff; base.Checked = value; } }
    }

    public class RadioGroup : LinearLayout
    {
        bool updating;

        public RadioGroup(Context context) : base(context) { }
        /// <summary>
        /// Only the id is stored: the button named by checkedButton is not set checked here,
        /// whereas Android's RadioGroup checks it once inflation finishes.
        /// </summary>
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { CheckedRadioButtonId = Standin.Attrs.GetId(attrs, "checkedButton", -1); }
        protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int CheckedRadioButtonId { get; private set; } = -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Check(int id)
        {
            if (id != -1 && id == CheckedRadioButtonId) return;
            updating = true;
            if (CheckedRadioButtonId != -1 && FindViewById(CheckedRadioButtonId) is CompoundButton old) old.Checked = false;
            if (id != -1 && FindViewById(id) is CompoundButton now) now.Checked = true;
            updating = false;
            SetChecked(id);
        }

        internal void ChildChecked(CompoundButton button, bool isChecked)
        {
            if (updating || !isChecked) return;
            updating = true;
            if (CheckedRadioButtonId != -1 && CheckedRadioButtonId != button.Id && FindViewById(CheckedRadioButtonId) is CompoundButton old) old.Checked = false;
            updating = false;
            SetChecked(button.Id);
        }

        void SetChecked(int id)
        {
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public override void AddView(Android.Views.View child, int index, Android.Views.ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            if (child is CompoundButton b && b.Checked) ChildChecked(b, true);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }
}
