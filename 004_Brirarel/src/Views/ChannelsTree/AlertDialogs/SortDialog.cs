/*
 * Shows a sort-order dialog with two radio choices, alphabetical or configuration order. All view
 * work waits until Show, which inflates the layout, pre-selects the choice the caller passed in
 * and localizes the labels. It then forwards each radio change as CheckedChange, with the dialog
 * as sender.
 */
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Localization;
using EventArgs = System.EventArgs;

namespace Brirarel.Views.ChannelsTree.AlertDialogs
{
    internal class SortDialog : AlertDialog
    {
        private readonly Context _context;
        private readonly bool _wasSortAlphabetically;

        public SortDialog(Context context, bool wasSortAlphabetically) : base(context)
        {
            _context = context;
            _wasSortAlphabetically = wasSortAlphabetically;
        }

        public event System.EventHandler<RadioGroup.CheckedChangeEventArgs> CheckedChange;

        public override void Show()
        {
            var view = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.dialog_nodesort, null);
            var radioGroup = view.FindViewById<RadioGroup>(Resource.Id.radioGroupSortTypes);
            // The radio button is checked before the handler is attached, so the initial selection
            // raises no CheckedChange.
            radioGroup.Check(_wasSortAlphabetically ? Resource.Id.radioButtonAlphabeticOrder : Resource.Id.radioButtonConfigurationOrder);
            var radioButtonAlphabeticOrder = view.FindViewById<RadioButton>(Resource.Id.radioButtonAlphabeticOrder);
            var radioButtonConfigurationOrder = view.FindViewById<RadioButton>(Resource.Id.radioButtonConfigurationOrder);

            radioButtonAlphabeticOrder.Text = CustomLocalization.Strings.AlphabeticOrder;
            radioButtonConfigurationOrder.Text = CustomLocalization.Strings.ConfigurationOrder;

            // Handlers receive e.CheckedId, the id of the newly chosen radio button.
            radioGroup.CheckedChange += RaiseCheckedChange;
            SetView(view);
            SetTitle(CustomLocalization.Strings.Sorting);
            // The view and title are set before base.Show, so they are in place when the dialog
            // appears.
            base.Show();
        }

        private void RaiseCheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            CheckedChange?.Invoke(this, e);
        }
    }
}
