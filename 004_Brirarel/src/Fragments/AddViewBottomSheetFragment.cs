/*
 * Shows a bottom sheet with two text-view actions, one to create a view and one to import
 * profiles, and turns each tap into a public event followed by dismissal. OnCreateView inflates
 * the layout, then OnViewCreated finds both views, sets their localized labels and attaches the
 * click handlers. The events can therefore fire only after the view has been created.
 */
using System;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using static Localization.CustomLocalization;

namespace Brirarel.Fragments
{
    public class AddViewBottomSheetFragment : BottomSheetDialogFragment
    {
        TextView _addNewViewButton;
        TextView _addProfileButton;

        public event EventHandler ImportProfilesButtonClicked;
        public event EventHandler AddNewViewButtonClicked;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment framework attaches the returned view to
            // the dialog itself.
            return inflater.Inflate(Resource.Layout.fragment_add_view_bottom_sheet, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _addNewViewButton = view.FindViewById<TextView>(Resource.Id.newViewButton);
            _addNewViewButton.Text = Strings.CreateViewAction;

            _addProfileButton = view.FindViewById<TextView>(Resource.Id.addNewProfileButton);
            _addProfileButton.Text = Strings.ImportProfilesAction;

            _addNewViewButton.Click += OnAddNewViewButtonClicked;
            _addProfileButton.Click += OnAddProfileButtonClicked;
        }

        void OnAddProfileButtonClicked(object sender, EventArgs eventArgs)
        {
            // With no subscribers the null-conditional call does nothing and the sheet still
            // closes. Listeners run before Dismiss, while the sheet is still showing.
            ImportProfilesButtonClicked?.Invoke(this, EventArgs.Empty);
			Dismiss();
        }

        void OnAddNewViewButtonClicked(object sender, EventArgs eventArgs)
        {
            AddNewViewButtonClicked?.Invoke(this, EventArgs.Empty);
			Dismiss();
        }
    }
}
