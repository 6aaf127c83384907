/*
 * Shows an indefinite snackbar on the fragment's view saying changes are prohibited because the
 * current view is a server view. The preference flag is set only when the user taps the action, so
 * each call shows the warning again until then. The snackbar is recoloured with the given
 * background, a black-tinted info icon and dark grey text of up to four lines.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Widget;
using Brirarel.Fragments;
using static Localization.CustomLocalization;

namespace Brirarel.Util.Extensions
{
	public static class RetainableFragmentExtensions
	{
		public static void ShowServerViewWarningIfNeeded(this RetainableFragment fragment, Color background)
		{
			if (PreferencesHelper.IsServerViewWarningShown(Application.Context))
			{
				return;
			}

			var text = $"{Strings.ChangesAreProhibited}\n{Strings.CurrentViewIsServerView}";
			var snackBar = Snackbar.Make(fragment.View, text, Snackbar.LengthIndefinite);
			snackBar.SetAction(Strings.Alright, (action) =>
			{
				PreferencesHelper.SetIsServerViewWarningShown(Application.Context, true);
			});

			var view = snackBar.View;
			view.SetBackgroundColor(background);

			var icon = ContextCompat.GetDrawable(fragment.Context, Resource.Drawable.info22);
			icon.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
			var textView = view.FindViewById<TextView>(Resource.Id.snackbar_text);
			textView.SetTextColor(Color.DarkGray);
			textView.SetCompoundDrawablesWithIntrinsicBounds(icon, null, null, null);
			textView.SetMaxLines(4);
			snackBar.Show();
		}
	}
}
