/*
 * A review alert that only exposes a parameterless Show call.
 */
namespace Core.Helpers.RatingReview
{
    public interface IReviewAlertView
    {
        void Show();
    }
}
