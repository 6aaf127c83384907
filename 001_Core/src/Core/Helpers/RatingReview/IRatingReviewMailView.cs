/*
 * Shows a feedback mail with a rating and text, and exposes FeedbackSent.
 */
using System;

namespace Core.Helpers.RatingReview
{
    public interface IRatingReviewMailView
    {
        event Action FeedbackSent;
        void Show(int rating, string feedback);
    }
}
