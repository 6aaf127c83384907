/*
 * Checkbox with a third, indeterminate state, exposed as a nullable State where null means
 * indeterminate. The flag adds a custom drawable state so the button drawable can show it, is kept
 * across state saving through IndeterminateSavedState, and changes are reported through
 * OnStateChanged.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Graphics.Drawables;
using Brirarel.Util;

namespace Brirarel.Views.ThreeStateCheckbox
{
    public sealed class ThreeStateCheckBox : AppCompatCheckBox
    {
        private bool _isIndeterminate;
        /// <summary>
        /// Extra drawable state merged in OnCreateDrawableState while indeterminate.
        /// </summary>
        private readonly int[] _indeterminateStateSet = { Resource.Attribute.indeterminateState };

        public ThreeStateCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ThreeStateCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs);
        }

        public ThreeStateCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        /// <summary>
        /// This constructor and the JNI one skip Initialize, so they set no button drawable and
        /// read no layout attributes.
        /// </summary>
        public ThreeStateCheckBox(Context context) : base(context)
        {
        }

        public bool IsIndeterminate
        {
            get { return _isIndeterminate; }
            // Only refreshes the drawable; it neither raises OnStateChanged nor changes Checked.
            set
            {
                if (_isIndeterminate == value)
                    return;

                _isIndeterminate = value;
                RefreshDrawableState();
            }
        }

        public bool? State
        {
            get { return IsIndeterminate ? (bool?)null : Checked; }
            // Null only sets the flag, keeping Checked and raising no event; a value goes through
            // SetChecked, which also clears the flag.
            set
            {
                if (value.HasValue)
                    SetChecked(value.Value);
                else
                    IsIndeterminate = true;
            }
        }

        public event EventHandler<bool?> OnStateChanged;

        private void Initialize(Context context, IAttributeSet attrs)
        {
            // From Android M on the drawable resource is used as is; older versions get it through
            // AndroidColorUtils.TintDrawable.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                SetButtonDrawable(Resource.Drawable.instruction_pattern_checkbox_selected);
            }
            else
            {
                SetButtonDrawable(AndroidColorUtils.TintDrawable(this, Resource.Drawable.instruction_pattern_checkbox_selected));
            }

            // Reads android:indeterminate from the layout; the TypedArray is recycled in finally
            // even if reading throws.
            var style = context.ObtainStyledAttributes(attrs, Resource.Styleable.IndeterminateCheckable);

            try
            {
                if (style.GetBoolean(Resource.Styleable.IndeterminateCheckable_android_indeterminate, false))
                    IsIndeterminate = true;
            }
            finally
            {
                style.Recycle();
            }
        }

        public override void Toggle()
        {
            // Tapping an indeterminate box always checks it rather than toggling; SetChecked
            // reports that change itself.
            if (IsIndeterminate)
            {
                SetChecked(true);
                return;
            }

            base.Toggle();
            RaiseStateChanged();
        }

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            // Asks for one extra slot so the indeterminate state fits into the returned array.
            var drawableState = base.OnCreateDrawableState(extraSpace + 1);

            if (!State.HasValue)
                MergeDrawableStates(drawableState, _indeterminateStateSet);

            return drawableState;
        }

        public override IParcelable OnSaveInstanceState()
        {
            // This is where we save the state of the checkbox
            return new IndeterminateSavedState(base.OnSaveInstanceState()) { IsIndeterminate = IsIndeterminate };
        }

        public override void OnRestoreInstanceState(IParcelable state)
        {
            // Expects the object made by OnSaveInstanceState; any other parcelable type makes this
            // cast throw.
            var savedState = (IndeterminateSavedState)state;
            base.OnRestoreInstanceState(savedState.SuperState);

            // Set through the property, so the drawable is refreshed to show the restored state.
            IsIndeterminate = savedState.IsIndeterminate;

            // Restoring a plain unchecked box raises no event, but an indeterminate or checked one
            // does.
            if (_isIndeterminate || Checked)
                RaiseStateChanged();
        }

        public void SetChecked(bool isChecked)
        {
            // Compared before assignment. Example: indeterminate with Checked already true, then
            // SetChecked(true): stateChanged is false but the flag was set, so the drawable
            // refreshes and listeners get true.
            var stateChanged = Checked != isChecked;

            Checked = isChecked;

            // Clear the indeterminate state if they just checked the box
            var refreshDrawableState = IsIndeterminate;
            IsIndeterminate = false;

            if (!refreshDrawableState && !stateChanged)
                return;

            RefreshDrawableState();
            RaiseStateChanged();
        }

        /// <summary>
        /// Sends State, so listeners get null while indeterminate.
        /// </summary>
        private void RaiseStateChanged()
        {
            OnStateChanged?.Invoke(this, State);
        }
    }
}
