/*
 * Fills the dialog's title and list from the preference, with the current value marked, and closes
 * the dialog on a pick or on Cancel.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Brirarel.Fragments;
using Brirarel.Interfaces;
using Brirarel.UIControls.Adapters;
using Brirarel.UIControls.CustomPreferences;

namespace Brirarel.Controllers
{
    /// <summary>
    /// Radio list of a CustomListPreference's values; picking one stores it, tells the target
    /// fragment if it listens, and closes the dialog.
    /// </summary>
    public class CustomListPreferenceDialogFragment : PreferenceDialogFragment<CustomListPreference>
    {
        /// <summary>
        /// Android recreates fragments through the parameterless constructor.
        /// </summary>
        public CustomListPreferenceDialogFragment()
        {
        }

        public CustomListPreferenceDialogFragment(CustomListPreference preference) : base(preference)
        {
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            view.FindViewById<TextView>(Resource.Id.dialog_title_text_view).Text = Preference.DialogTitle;

            var adapter = new PreferenceListAdapter(Preference.Values, Context, Preference.CurrentValue);
            adapter.ValueSelected += (sender, args) =>
            {
                // The value is set before the listener call, so a listener that reads the
                // preference sees the new value.
                Preference.CurrentValue = args.Id;
                (TargetFragment as IOnListPreferenceChangedListener)?.OnPreferenceChanged(Preference.Key, args.Id);
                Dismiss();
            };
            view.FindViewById<ListView>(Resource.Id.listView).Adapter = adapter;

            var cancelButton = view.FindViewById<Button>(Resource.Id.dialog_cancel_text_view);
            cancelButton.Text = Localization.CustomLocalization.Strings.Cancel;
            // Cancel closes the dialog and leaves the value unchanged.
            cancelButton.Click += (sender, args) => Dismiss();
        }
    }
}
