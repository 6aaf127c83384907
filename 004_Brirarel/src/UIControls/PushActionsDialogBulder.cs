/*
 * Alert dialog builder that lists the registered action titles and, when one is tapped, calls its
 * action with the notification index passed to Create.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Brirarel.UIControls
{
	public class PushActionsDialogBulder : AlertDialog.Builder
	{
		private readonly Dictionary<string, System.Action<int>> _actionsDictionary =
			new Dictionary<string, System.Action<int>>();

		public PushActionsDialogBulder(Context context) : base(context)
		{
		}

		public void AddAction(string title, System.Action<int> action)
		{
			// Dictionary.Add throws on a repeated title, so each title maps to a single action.
			_actionsDictionary.Add(title, action);
		}

		public AlertDialog Create(int notificationMessageIndex)
		{
			SetCancelable(true);
			var actionsTitles = _actionsDictionary.Keys.ToArray();
			base.SetItems(actionsTitles, (sender, args) =>
			{
				var action = _actionsDictionary.ElementAtOrDefault(args.Which).Value;
				action?.Invoke(notificationMessageIndex);
			});
			
			return base.Create();
		}
	}
}
