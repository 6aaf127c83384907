/*
 * Holds the rating dialog flow that the automatic and the user-opened presenters share. The view
 * is shown only when the subclass's IsFeedbackNeeded agrees. The user's star choice and never-ask
 * choice are kept in fields until the dialog closes through UserRateApp or UserHideAppRateDialog.
 * On closing, UpdateFlags persists the opt-out, version, timestamp and hidden flag. A rating of 4
 * or more is reported and raises GoodRated. A lower rating goes either to the metrics reporter or,
 * when that is disabled, to a mail view supplied by the interactor.
 */
using System;
using System.Collections.Generic;
using Core.Helpers.YandexMetrica;
using ILogger = Core.Helpers.Logger.ILogger;

namespace Core.Helpers.RatingReview
{
    public abstract class ReviewAlertPresenter
    {
        public event Action GoodRated;

        public event Action BadFeedbackReceived;

        public event Action ReviewFinished;

        /// <summary>
        /// Ratings of 4 and 5 count as good and 1 to 3 as bad.
        /// </summary>
        private const int MinimumGoodRating = 4;

        private readonly IRatingReviewInteractor _ratingReviewInteractor;

        private IRatingReviewMailView _ratingReviewMailView;

        /// <summary>
        /// Set through UserChangeRating while the dialog is open and read when it closes. It starts
        /// at 0, which counts as a bad rating.
        /// </summary>
        protected int _currentRating;

        protected bool _dontShowFeedbackDialog;

        protected readonly IFeedbackDialogPropertiesProvider _feedbackDialogPropertiesProvider;

        protected readonly string _appVersion;

        protected readonly ILogger _logger;

        protected readonly YandexMetricaReporter _metricaReporter;

        protected bool IsGoodRating => _currentRating >= MinimumGoodRating;

        protected abstract bool IsFeedbackNeeded();

        public ReviewAlertPresenter(
            IFeedbackDialogPropertiesProvider feedbackDialogPropertiesProvider, 
            string appVersion, 
            IRatingReviewInteractor ratingReviewInteractor, 
            ILogger logger,
            YandexMetricaReporter metricaReporter)
        {
            _metricaReporter = metricaReporter;
            _feedbackDialogPropertiesProvider = feedbackDialogPropertiesProvider;
            _appVersion = appVersion;
            _ratingReviewInteractor = ratingReviewInteractor;
            _logger = logger;
        }

        public void ShowReviewAlertControllerIfNeeded(IReviewAlertView reviewAlertView)
        {
            if (!IsFeedbackNeeded())
            {
                return;
            }

            _metricaReporter.ReportEvent("Приложение открыло пользователю окошко отзывов");
            reviewAlertView.Show();
        }

        public abstract void UserHideAppRateDialog();

        /// <summary>
        /// Flags are stored before ReviewFinished is raised, so handlers of that event already see
        /// the updated state. Only after that does the rating get routed by quality and by whether
        /// metrics are enabled.
        /// </summary>
        public virtual void UserRateApp(string feedback)
        {
            UpdateFlags(_dontShowFeedbackDialog, IsGoodRating, false);

            ReviewFinished?.Invoke();

            if (IsGoodRating)
            {
                SendGoodRatingToYandexMetrica();
                return;
            }

            if (_metricaReporter.IsEnabled)
            {
                SendRatingAndFeedbackToYandexMetrica(feedback);
            }
            else
            {
                SendRatingAndFeedbackToEmail(feedback);
            }
        }

        public void UserChangeNeverAskAgainValue(bool value) => _dontShowFeedbackDialog = value;

        public void UserChangeRating(int currentRating) => _currentRating = currentRating;

        private void SendRatingAndFeedbackToYandexMetrica(string feedback)
        {
            // An empty feedback text raises BadFeedbackReceived here. A non-empty text is attached
            // to the report instead.
            var eventParams = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(feedback))
            {
                eventParams.Add("Feedback", feedback);
            }
            else
            {
                BadFeedbackReceived?.Invoke();
            }

            var reportName = $"Пользователь поставил приложению оценку {_currentRating}";
            _metricaReporter.ReportEvent(reportName, eventParams);
        }

        private void SendGoodRatingToYandexMetrica()
        {
            var reportName = $"Пользователь поставил приложению оценку {_currentRating}";
            _metricaReporter.ReportEvent(reportName);
            GoodRated?.Invoke();
        }

        /// <summary>
        /// Stores only the time and leaves the opt-out, version and hidden flags as they are.
        /// Failures are logged, not thrown.
        /// </summary>
        protected void UpdateTimeStampOfLastFeedback()
        {
            try
            {
                _feedbackDialogPropertiesProvider.SetTimeStampOfLastFeedback(DateTime.UtcNow);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "270dde33-e67b-4522-b58d-d3u46bc70f71", 
                    "Ошибка обновления параметров отображения окна оценки приложения");
            }
        }

        protected void RaiseReviewFinished()
        {
            ReviewFinished?.Invoke();
        }

        /// <summary>
        /// The opt-out is never-ask OR (submitted AND good). For example, rating 5 and submitting
        /// stores true. Rating 5 and hiding stores true only if never-ask was chosen. The version,
        /// the current time and the hidden flag are always written with it.
        /// </summary>
        protected void UpdateFlags(bool dontShowFeedbackDialog, bool isGoodRating, bool isFeedbackDialogHidden)
        {
            var dontMoreDisturb = !isFeedbackDialogHidden && isGoodRating;
            var dontRequestFeedback = dontShowFeedbackDialog || dontMoreDisturb;
            try
            {
                _feedbackDialogPropertiesProvider.SetDontRequestFeedback(dontRequestFeedback);
                _feedbackDialogPropertiesProvider.SetLastVersionWithFeedback(_appVersion);
                _feedbackDialogPropertiesProvider.SetTimeStampOfLastFeedback(DateTime.UtcNow);
                _feedbackDialogPropertiesProvider.SetIsLastFeedbackDialogHidden(isFeedbackDialogHidden);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "270rde33-e67b-4522-b58d-d3u46bc70f71", 
                    "Ошибка обновления параметров отображения окна оценки приложения");
            }
        }

        private void SendRatingAndFeedbackToEmail(string feedback)
        {
            // Detaches the handler from the previous mail view, so repeated bad ratings do not
            // leave several subscriptions raising the event.
            if (_ratingReviewMailView != null)
            {
                _ratingReviewMailView.FeedbackSent -= OnFeedbackInRatingReviewMailViewSent;
            }

            _ratingReviewMailView = _ratingReviewInteractor.CreateRatingReviewMailViewOrDefault();
            // The interactor may return no mail view, in which case the bad rating goes nowhere.
            if (_ratingReviewMailView == null)
            {
                return;
            }

            _ratingReviewMailView.FeedbackSent += OnFeedbackInRatingReviewMailViewSent;
            _ratingReviewMailView.Show(_currentRating, feedback);
        }

        /// <summary>
        /// On this path, BadFeedbackReceived fires only when the mail view reports the message as
        /// sent.
        /// </summary>
        private void OnFeedbackInRatingReviewMailViewSent()
        {
            BadFeedbackReceived?.Invoke();
        }
    }
}
