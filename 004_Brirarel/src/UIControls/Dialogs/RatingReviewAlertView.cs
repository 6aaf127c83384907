/*
 * Implements IReviewAlertView by creating the rating dialog fragment, subscribing the presenter's
 * handlers to its four events and showing it through the parent fragment's FragmentManager.
 */
using Android.Support.V4.App;
using Core.Helpers.RatingReview;

namespace Brirarel.UIControls.Dialogs
{
    /// <summary>
    /// Shows the rating dialog and passes its events to the presenter.
    /// </summary>
    internal class RatingReviewAlertView : IReviewAlertView
    {
        private readonly bool _isAutoFeedback;
        private readonly ReviewAlertPresenter _presenter;
        private readonly Fragment _parentView;

        public RatingReviewAlertView(bool isAutoFeedback, ReviewAlertPresenter presenter,
            Fragment parentView)
        {
            _isAutoFeedback = isAutoFeedback;
            _presenter = presenter;
            _parentView = parentView;
        }

        public void Show()
        {
            // The auto-feedback flag decides whether the don't-ask-again checkbox is shown.
            var dialog = RatingReviewAlertDialogFragment.NewInstance(_isAutoFeedback);
            dialog.RatingChanged += _presenter.UserChangeRating;
            dialog.NeverAskAgainValueChanged += _presenter.UserChangeNeverAskAgainValue;
            dialog.RateOfAppCanceled += _presenter.UserHideAppRateDialog;
            dialog.AppRated += _presenter.UserRateApp;
            // Each call creates and shows a new dialog, and the handlers are attached only to this
            // instance, not to any copy the system recreates later.
            dialog.Show(_parentView.FragmentManager, "tag");
        }
    }
}
