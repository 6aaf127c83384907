/*
 * Show listener for the scenarios bottom sheet. It finds the sheet part of the dialog and sets its
 * behavior to expanded, skipping the collapsed state and allowing it to be hidden.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Object = Java.Lang.Object;

namespace Brirarel.UIControls.Dialogs
{
    public class UserScenariosDialogListener : Object, IDialogInterfaceOnShowListener
    {
        public void OnShow(IDialogInterface dialog)
        {
            var bottomSheet = ((BottomSheetDialog)dialog).FindViewById(Resource.Id.scenariosBottomSheetPart);

            BottomSheetBehavior.From(bottomSheet).State = BottomSheetBehavior.StateExpanded;
            BottomSheetBehavior.From(bottomSheet).SkipCollapsed = true;
            BottomSheetBehavior.From(bottomSheet).Hideable = true;
           
        }
    }
}
