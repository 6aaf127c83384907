/*
 * Stores and reads back the feedback prompt state: the last version with feedback, an opt-out
 * flag, a hidden-dialog flag, the last feedback time and the app start count. The timestamp is set
 * as a DateTime but read back as a string, so readers must parse it.
 */
using System;

namespace Core.Helpers.RatingReview
{
    public interface IFeedbackDialogPropertiesProvider
    {
        // Setters
        void SetLastVersionWithFeedback(string lastVersionWithFeedback);
        void SetDontRequestFeedback(bool dontRequestFeedback);
        void SetIsLastFeedbackDialogHidden(bool isLastFeedbackDialogHidden);
        void SetTimeStampOfLastFeedback(DateTime timeStampOfLastFeedback);
        void SetCountOfAppStart(int countOfAppStart);

        // Getters
        string GetLastVersionWithFeedback();
        bool GetDontRequestFeedback();
        bool GetIsLastFeedbackDialogHidden();
        string GetTimeStampOfLastFeedback();
        int GetCountOfAppStart();
    }
}
