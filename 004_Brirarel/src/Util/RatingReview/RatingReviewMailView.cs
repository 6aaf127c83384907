/*
 * Opens an email composer addressed to Rebranding.UxEmail with the subject Strings.Review and a
 * body holding the rating plus any feedback text. If the activity cannot be started, it logs the
 * error and shows a non-cancelable error dialog.
 */
using System;
using Android.Content;
using static Localization.CustomLocalization;
using Core.Helpers.RatingReview;
using static Core.Helpers.SharedLogic;
using Manager;
using Brirarel.UIControls.Dialogs;
using Activity = Android.App.Activity;
using Fragment = Android.Support.V4.App.Fragment;

namespace Brirarel.Util.RatingReview
{
	internal class RatingReviewMailView : IRatingReviewMailView
	{
		private bool _isFeedbackEmpty;
		private readonly Fragment _parentView;

		public RatingReviewMailView(Fragment parentView)
		{
			_parentView = parentView;
		}

		public event Action FeedbackSent;

		public void Show(int rating, string feedback)
		{
			// Example: rating 4 with feedback "Nice" gives the rating label, " 4. Nice"; null or
			// empty feedback leaves only the rating sentence.
			var message = $"{Strings.Rating} {rating}.";
			_isFeedbackEmpty = string.IsNullOrEmpty(feedback);
			if (!_isFeedbackEmpty)
			{
				message += " " + feedback;
			}

			using (var intent = new EmailIntent(Rebranding.UxEmail, Strings.Review, message))
			{
				try
				{
					_parentView.Activity.StartActivityForResult(intent, 3);
				}
				catch (Exception e)
				{
					ApplicationManager.Log.LogError(e, "45e15dcd-b8c6-407c-a994-00e194cd797a",
						"Ошибка отправки отзыва на почту");
					ShowMailConnectionError();
				}
			}
		}

		private void ShowMailConnectionError()
		{
			var dialog = McErrorDialog.NewInstance(Strings.MailServiceConnectionError);
			dialog.Cancelable = false;
			dialog.Show(_parentView.FragmentManager, "tag");
		}
	}
}
