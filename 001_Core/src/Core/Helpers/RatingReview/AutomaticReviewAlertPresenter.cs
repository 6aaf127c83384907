/*
 * Decides on its own whether to offer the rating dialog, based on stored feedback state, and
 * records what the user does with it. IsFeedbackNeeded, run through the base class's
 * ShowReviewAlertControllerIfNeeded, reads the provider's stored last version, the opt-out flag,
 * the hidden flag, the timestamp and the start count. A first run only seeds defaults, an opt-out
 * blocks the dialog, and otherwise the month and start-count rules decide. A hidden dialog is
 * stored with the hidden flag set, which switches the next check to the shorter one-month wait.
 */
using System;
using System.Collections.Generic;
using Core.Helpers.YandexMetrica;

namespace Core.Helpers.RatingReview
{
    public class AutomaticReviewAlertPresenter : ReviewAlertPresenter
    {
        /// <summary>
        /// Months that must pass after a submitted rating before asking again; also the value used
        /// when no timestamp is stored.
        /// </summary>
        private const int MinimumCountOfMonthAfterLastFeedbackForNextFeedback = 3;

        private const int MinimumCountOfMonthAfterCancelLastFeedbackForNextFeedback = 1;

        /// <summary>
        /// Stored app starts needed, once the version and month checks pass, before the dialog
        /// shows.
        /// </summary>
        private const int MinimumCountOfAppStartAfterAppUpdateForNextFeedback = 5;

        public AutomaticReviewAlertPresenter(
            IFeedbackDialogPropertiesProvider feedbackDialogPropertiesProvider,
            string appVersion,
            IRatingReviewInteractor ratingReviewInteractor,
            Logger.ILogger logger,
            YandexMetricaReporter metricaReporter)
            : base(feedbackDialogPropertiesProvider, appVersion, ratingReviewInteractor, logger, metricaReporter)
        {
        }

        /// <summary>
        /// Dismissing the dialog stores flags with hidden set to true. The opt-out then comes only
        /// from the never-ask choice, however good the chosen rating was.
        /// </summary>
        public override void UserHideAppRateDialog()
        {
            var eventParams = new Dictionary<string, string>
            {
                { "Never ask again", _dontShowFeedbackDialog.ToString() }
            };

            _metricaReporter.ReportEvent(@"Воздержался от оценивания приложения", eventParams);
            UpdateFlags(_dontShowFeedbackDialog, IsGoodRating, true);
            RaiseReviewFinished();
        }

        protected override bool IsFeedbackNeeded()
        {
            try
            {
                // An empty stored version means nothing has been seeded yet. The defaults written
                // below store version "0", so the next call gets past this check.
                var lastVersionWithFeedback = _feedbackDialogPropertiesProvider.GetLastVersionWithFeedback();
                if (string.IsNullOrEmpty(lastVersionWithFeedback))
                {
                    SetDefaultFlags();
                    return false;
                }

                var dontRequestFeedback = _feedbackDialogPropertiesProvider.GetDontRequestFeedback();
                if (dontRequestFeedback)
                {
                    return false;
                }

                return NeedToShowRatingReviewAfterLastFeedback();
            }
            catch (Exception ex)
            {
                // Any provider failure counts as not needed, so the dialog stays closed instead of
                // the exception reaching the caller.
                _logger.LogError(ex, "270dee33-e67b-4522-b58d-d3u46bc70f71",
                    "Ошибка получения параметров отображения окна оценки приложения");
                return false;
            }
        }

        private bool NeedToShowRatingReviewAfterLastFeedback()
        {
            // Two branches follow. After a hidden dialog, only the one-month wait applies. After a
            // submitted rating, the wait is three months on a different app version, and then at
            // least five stored starts.
            var isLastFeedbackDialogHidden = _feedbackDialogPropertiesProvider.GetIsLastFeedbackDialogHidden();
            var countOfMonthsSinceLastFeedback = GetCountOfMonthsSinceLastFeedback();

            if (isLastFeedbackDialogHidden)
            {
                return countOfMonthsSinceLastFeedback >= MinimumCountOfMonthAfterCancelLastFeedbackForNextFeedback;
            }

            var lastFeedbackVersion = _feedbackDialogPropertiesProvider.GetLastVersionWithFeedback();
            var isSameVersionAsLastFeedback = _appVersion == lastFeedbackVersion;

            // For example, a rating on version A four months ago, with the app now on version B,
            // passes this check. The same version, or fewer than three months, fails it and resets
            // the start count to zero.
            if (countOfMonthsSinceLastFeedback < MinimumCountOfMonthAfterLastFeedbackForNextFeedback || isSameVersionAsLastFeedback)
            {
                _feedbackDialogPropertiesProvider.SetCountOfAppStart(0);
                return false;
            }

            var countOfAppStarts = _feedbackDialogPropertiesProvider.GetCountOfAppStart();
            return countOfAppStarts >= MinimumCountOfAppStartAfterAppUpdateForNextFeedback;
        }

        /// <summary>
        /// Reads the stored value as DateTime ticks and returns elapsed days divided by 30, so 90
        /// days gives 3.0.
        /// </summary>
        private double GetCountOfMonthsSinceLastFeedback()
        {
            var timeStampString = _feedbackDialogPropertiesProvider.GetTimeStampOfLastFeedback();
            if (string.IsNullOrEmpty(timeStampString))
            {
                // With no timestamp, three months is returned, which meets both the one-month and
                // the three-month thresholds.
                return MinimumCountOfMonthAfterLastFeedbackForNextFeedback;
            }

            try
            {
                var timeStamp = Convert.ToInt64(timeStampString);
                var now = DateTime.UtcNow.Ticks;
                var difference = now - timeStamp;
                var timeSpan = new TimeSpan(difference);
                return timeSpan.TotalDays / 30;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "271dde33-e67b-4522-b58d-d3u46bc70f71",
                    "Ошибка получения даты последней оценки приложения");
                // An unparsable timestamp gives 0, which fails both thresholds, so the dialog
                // stays hidden.
                return 0;
            }
        }

        private void SetDefaultFlags()
        {
            _feedbackDialogPropertiesProvider.SetDontRequestFeedback(false);
            _feedbackDialogPropertiesProvider.SetIsLastFeedbackDialogHidden(false);
            _feedbackDialogPropertiesProvider.SetLastVersionWithFeedback("0");
        }
    }
}
