/*
 * Shows items in a dialog titled with the localized Options string; a click runs the base handling
 * first, then Click on the item when it is an OptionListItem.
 */
using System.Collections.Generic;
using Android.App;
using Localization;
using Brirarel.UIControls.Additional;
using Brirarel.UIControls.Adapters;

namespace Brirarel
{
	public class OptionsDialog : BaseDialog
    {
		public OptionsDialog(Activity context, List<ListItem> items) : base(context, CustomLocalization.Strings.Options, items, ListViewType.Base)
		{
		}

		protected override void ListItemClick(ListItem selectedItem)
		{
			base.ListItemClick(selectedItem);

			var item = selectedItem as OptionListItem;
			item?.Click();
		}
	}
}
