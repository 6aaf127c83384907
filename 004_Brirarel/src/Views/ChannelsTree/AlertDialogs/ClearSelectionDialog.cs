/*
 * Shows a yes/no confirmation titled with the localized clear-selection text. Choosing Yes raises
 * PositiveButtonClicked with empty arguments, while No has an empty handler and only closes the
 * dialog. Handlers must be attached before the user answers.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Localization;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Brirarel.Views.ChannelsTree.AlertDialogs
{
    public class ClearSelectionDialog : AlertDialog
    {
        public event EventHandler PositiveButtonClicked;

        public  ClearSelectionDialog(Context context) : base(context)
        {
            SetTitle(CustomLocalization.Strings.ClearSelection);
            SetButton((int)DialogButtonType.Positive, CustomLocalization.Strings.Yes,
                (s, e) =>
                {
                    RaisePositiveButtonClicked();
                });
            SetButton((int)DialogButtonType.Neutral, CustomLocalization.Strings.No, (s, e) =>
            {
            });
        }

        protected virtual void RaisePositiveButtonClicked()
        {
            PositiveButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
