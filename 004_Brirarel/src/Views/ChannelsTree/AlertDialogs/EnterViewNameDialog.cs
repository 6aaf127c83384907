/*
 * Prompts for a view name in a text field prefilled with the edited view's current name. The
 * layout, title and buttons are built in Show rather than the constructor, so each Show inflates a
 * fresh input. Done passes the field's text, read at click time, to OnPositiveButtonClicked;
 * Cancel only closes the dialog.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Localization;
using Manager;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Brirarel.Views.ChannelsTree.AlertDialogs
{
    public sealed class EnterViewNameDialog : AlertDialog
    {
        private readonly Context _context;
        private readonly UserView _edittingView;

        public EnterViewNameDialog(Context context, UserView edittingView) : base(context)
        {
            _context = context;
            _edittingView = edittingView;
        }

        public event EventHandler<string> OnPositiveButtonClicked;

        public override void Show()
        {
            var layout = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.edit_text_alert_dialog, null);
            var input = layout.FindViewById<EditText>(Resource.Id.editText);
            // A null view or null name falls back to the localized new-view text, and a null one
            // of those to an empty string, so Append never receives null.
            var oldViewName = _edittingView?.Name ?? CustomLocalization.Strings.NewView ?? "";
            input.Append(oldViewName);

            SetTitle(CustomLocalization.Strings.InputViewName);
            SetView(layout);

            SetButton((int)DialogButtonType.Neutral, CustomLocalization.Strings.Cancel, (sender, args) =>
            {
            });
            SetButton((int)DialogButtonType.Positive, CustomLocalization.Strings.Done,
                (sender, args) => { RaisePositiveButtonClicked(input.Text); });

            base.Show();
        }

        private void RaisePositiveButtonClicked(string e)
        {
            OnPositiveButtonClicked?.Invoke(this, e);
        }
    }
}
