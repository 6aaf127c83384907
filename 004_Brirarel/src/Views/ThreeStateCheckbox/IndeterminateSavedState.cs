/*
 * Carries a checkbox's indeterminate flag through Android view state saving, next to the base view
 * state; ThreeStateCheckBox creates it when saving and reads it back when restoring.
 */
namespace Brirarel.Views.ThreeStateCheckbox
{
    using Android.OS;
    using System;

    public class IndeterminateSavedState : Android.Views.View.BaseSavedState
    {
        public bool IsIndeterminate { get; set; }

        public IndeterminateSavedState(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public IndeterminateSavedState(Parcel source) : base(source)
        {
            // Any non-zero int read from the parcel means indeterminate.
            IsIndeterminate = source.ReadInt() != 0;
        }

        public IndeterminateSavedState(IParcelable superState) : base(superState)
        {
        }

        public IndeterminateSavedState CreateFromParcel(Parcel source)
        {
            return new IndeterminateSavedState(source);
        }

        public IndeterminateSavedState[] NewArray(int size)
        {
            return new IndeterminateSavedState[size];
        }
    }
}
