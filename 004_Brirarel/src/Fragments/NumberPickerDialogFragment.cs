/*
 * Shows a dialog for picking a whole number for a NumberPickerPreference, between the preference's
 * minimum and maximum, and writes the choice back to it on OK. The base class inflates the
 * preference's dialog layout. Once that view exists, this class wires the buttons, title and
 * picker, fills them from the preference, and then recolours the picker through reflection. Cancel
 * closes the dialog and leaves the preference unchanged.
 */
using Android.OS;
using Android.Views;
using Java.Lang;
using Java.Lang.Reflect;
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Brirarel.UIControls.CustomPreferences;

namespace Brirarel.Fragments
{
    public class NumberPickerDialogFragment : PreferenceDialogFragment<NumberPickerPreference>
    {
        private Android.Widget.NumberPicker _picker;
        private Android.Widget.Button _positiveButton;
        private Android.Widget.Button _negativeButton;

        public NumberPickerDialogFragment()
        {
            // Required constructor as Android might destroy and recreate this view in case of screen rotation, thus it will need an empty constructor to function
        }

        public NumberPickerDialogFragment(NumberPickerPreference preference) : base(preference) { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Keeps the fragment across configuration changes, so _picker and the preference
            // survive a rotation; the base OnCreate sets the same flag.
            RetainInstance = true;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _positiveButton = view.FindViewById<Android.Widget.Button>(Resource.Id.dialog_ok_text_view);
            _positiveButton.Text = Localization.CustomLocalization.Strings.Ok;
            _positiveButton.Click += (sender, args) =>
            {
                // _picker is assigned further down in this method, which causes no problem because
                // the click can only arrive after the method has returned.
                Preference.CurrentValue = _picker.Value;
                Dismiss();
            };

            _negativeButton = view.FindViewById<Android.Widget.Button>(Resource.Id.dialog_cancel_text_view);
            _negativeButton.Click += (sender, args) => { Dismiss(); };
            _negativeButton.Text = Localization.CustomLocalization.Strings.Cancel;

            _picker = view.FindViewById<Android.Widget.NumberPicker>(Resource.Id.number_picker);
            // Value is assigned after both bounds because the picker keeps its value inside the
            // current range.
            _picker.MaxValue = Preference.MaxValue;
            _picker.MinValue = Preference.MinValue;
            _picker.Value = Preference.CurrentValue;

            view.FindViewById<Android.Widget.TextView>(Resource.Id.dialog_title_text_view).Text = Localization.CustomLocalization.Strings.FpsPickerTitle;

            CustomizeNumberPicker(_picker);
        }

        private void CustomizeNumberPicker(Android.Widget.NumberPicker picker)
        {
            try
            {
                // The recolouring below runs once for each TextView child and gives the same
                // result every time; if there is no TextView child, nothing changes.
                var picketNumbersCount = picker.ChildCount;
                for (var i = 0; i < picketNumbersCount; i++)
                {
                    if (picker.GetChildAt(i) is Android.Widget.TextView)
                    {
                        // blue tints the selection divider and orange colours the wheel numbers.
                        var picketItemTextColor = Android.Support.V4.Content.Res.ResourcesCompat.GetColor(Resources, Resource.Color.colorPrimary, null);
                        var blue = new Android.Graphics.Color(picketItemTextColor);

                        picketItemTextColor = Android.Support.V4.Content.Res.ResourcesCompat.GetColor(Resources, Resource.Color.brirarel_primary_color_with_background, null);
                        var orange = new Android.Graphics.Color(picketItemTextColor);

                        // Both fields are private to the platform NumberPicker and are read by
                        // name through Java reflection. If either is absent, GetDeclaredField
                        // throws and the catch leaves the default look.
                        Field selectorWheelPaintField = picker.Class.GetDeclaredField("mSelectorWheelPaint");
                        selectorWheelPaintField.Accessible = true;
                        ((Android.Graphics.Paint)selectorWheelPaintField.Get(_picker)).Color = orange;

                        Field selectionDividerField = picker.Class.GetDeclaredField("mSelectionDivider");
                        selectionDividerField.Accessible = true;
                        ((Drawable)selectionDividerField.Get(_picker)).SetColorFilter(blue, PorterDuff.Mode.SrcAtop);

                        picker.Invalidate();
                    }
                }
            }
            catch (System.Exception) { }
        }
    }
}
