/*
 * Full-screen progress dialog showing a localized connecting text and a cancel button. Back press
 * and outside taps cannot cancel it. Only the cancel button, and only while Dismissable is true,
 * raises CancelButtonClicked. The dialog does not dismiss itself; that is left to the handler.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using static Localization.CustomLocalization;
using Android.Support.V7.App;

namespace Brirarel.UIControls.Dialogs
{
    public class McProgressDialog : AppCompatDialog
    {
        private ImageButton _cancelButton;

        public event EventHandler CancelButtonClicked;

        public bool Dismissable { get; set; } = true;

        public McProgressDialog (Context context)
            : base(context, Resource.Style.McDialog_Fullscreen)
        {
        }

        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.progress_dialog_layout);

            _cancelButton = FindViewById<ImageButton>(Resource.Id.connection_cancel_button);

            _cancelButton.Click += (sender, args) =>
            {
                // When Dismissable is false, the tap does nothing.
                if(Dismissable)
                    RaiseCancelButtonClicked();
            };

            SetCancelable(false);

            FindViewById<TextView>(Resource.Id.loadingDescription).Text =
                Strings.Connecting;
        }

        protected virtual void RaiseCancelButtonClicked ()
        {
            CancelButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
