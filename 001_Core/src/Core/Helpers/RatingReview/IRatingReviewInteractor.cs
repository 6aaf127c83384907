/*
 * Creates the rating review mail view, and shows the rating controller with a flag that says
 * whether it was triggered automatically.
 */
namespace Core.Helpers.RatingReview
{
    public interface IRatingReviewInteractor
    {
        IRatingReviewMailView CreateRatingReviewMailViewOrDefault();
        void ShowRatingReviewControllerIfNeeded(bool isAutoFeedback);
    }
}
