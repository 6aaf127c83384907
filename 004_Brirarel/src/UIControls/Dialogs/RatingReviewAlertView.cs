using Android.Support.V4.App;
using Core.Helpers.RatingReview;

namespace Brirarel.UIControls.Dialogs
{
    /// <summary>
    /// Only stores its arguments; this class has no behaviour of its own.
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
    }
}
