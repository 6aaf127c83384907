/*
 * Rating dialog opened by the user: it always shows, reports the opening at construction, stores
 * only the time on dismissal, and on rating takes the opt-out stored earlier as the never-ask
 * value before the shared flag update.
 */
using Core.Helpers.YandexMetrica;

namespace Core.Helpers.RatingReview
{
    public class UserReviewAlertPresenter : ReviewAlertPresenter
    {
        public UserReviewAlertPresenter(
            IFeedbackDialogPropertiesProvider feedbackDialogPropertiesProvider,
            string appVersion,
            IRatingReviewInteractor ratingReviewInteractor,
            Logger.ILogger logger,
            YandexMetricaReporter metricaReporter)
            : base(feedbackDialogPropertiesProvider, appVersion, ratingReviewInteractor, logger, metricaReporter)
        {
            _metricaReporter.ReportEvent(@"Открыл окошко отзывов");
        }

        public override void UserHideAppRateDialog()
        {
            _metricaReporter.ReportEvent(@"Воздержался от оценивания приложения");
            UpdateTimeStampOfLastFeedback();
            RaiseReviewFinished();
        }

        public override void UserRateApp(string feedback)
        {
            // Reusing the stored opt-out means a manual bad rating keeps an earlier never-ask
            // choice instead of clearing it.
            _dontShowFeedbackDialog = _feedbackDialogPropertiesProvider.GetDontRequestFeedback();
            base.UserRateApp(feedback);
        }

        protected override bool IsFeedbackNeeded() => true;
    }
}
