/*
 * Dialog fragment that shows an error message with an Ok button and raises OkButtonClicked when
 * the button is pressed. NewInstance stores the message in the fragment arguments. OnCreate reads
 * it back from saved state if there is any, or else from the arguments. OnSaveInstanceState writes
 * it out so it survives a rebuild.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using static Localization.CustomLocalization;
using Dialog = Android.App.Dialog;

namespace Brirarel.UIControls.Dialogs
{
    /// <summary>
    /// Диалоговое окошко с кнопкой Ok.
    /// </summary>
    public class McErrorDialog : DialogFragment
    {
        private static readonly string ErrorDescriptionBundleKey = "com.brirarel.mobile.ErrorDescription";

        /// <summary>
        /// Handlers are not saved with the fragment, so an instance the system recreates has none
        /// until the caller attaches them again.
        /// </summary>
        public event EventHandler OkButtonClicked;

        private string _errorDescription;

        public static McErrorDialog NewInstance(string errorDescription)
        {
            var fragment = new McErrorDialog();
            var arguments = new Bundle();

            arguments.PutString(ErrorDescriptionBundleKey, errorDescription);
            fragment.Arguments = arguments;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (savedInstanceState != null)
            {
                // Uses the localized generic error text when the key is missing.
                _errorDescription = savedInstanceState.GetString(ErrorDescriptionBundleKey,
                    Strings.Error);

                return;
            }
            
            // With neither saved state nor arguments, the message stays null.
            if(Arguments == null)
                return;

            _errorDescription = Arguments.GetString(ErrorDescriptionBundleKey, Strings.Error);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutString(ErrorDescriptionBundleKey, _errorDescription);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new AlertDialog.Builder(Context)
                .SetTitle(Strings.Error)
                .SetPositiveButton(Strings.Ok, (sender, args) => RaiseOkButtonClicked())
                .SetMessage(_errorDescription)
                .Create();
        }

        private void RaiseOkButtonClicked()
        {
            OkButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
