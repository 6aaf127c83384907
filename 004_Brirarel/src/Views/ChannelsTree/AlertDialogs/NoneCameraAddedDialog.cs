/*
 * Shows an alert telling the user that no cameras are selected and asking for at least one, with a
 * single OK button whose handler adds nothing to the default dismissal.
 */
using Android.Content;
using Android.Support.V7.App;
using Localization;

namespace Brirarel.Views.ChannelsTree.AlertDialogs
{
    public class NoneCameraAddedDialog : AlertDialog
    {
        public NoneCameraAddedDialog(Context context) : base(context)
        {
            SetTitle(CustomLocalization.Strings.NoCamerasSelected);
            SetMessage(CustomLocalization.Strings.SelectAtLeastOneCamera);
            SetButton((int)DialogButtonType.Positive, CustomLocalization.Strings.Ok, (s, e) =>
            {
            });
        }
    }
}
