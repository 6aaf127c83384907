/*
 * Builds rating prompts and the follow-up mail view for a fragment.
 * ShowRatingReviewControllerIfNeeded builds one of two presenters, both given this interactor,
 * links GoodRated to opening the store, and passes the presenter an alert view that it shows when
 * its own rules allow.
 */
using Android.Content;
using Core.DeviceInfo;
using Core.Helpers.RatingReview;
using Manager;
using Brirarel.UIControls.Dialogs;
using Brirarel.Util.RatingReview;
using Fragment = Android.Support.V4.App.Fragment;

namespace Brirarel.Controllers
{
    /// <summary>
    /// Builds the rating prompt for a screen: on the dashboard it follows the automatic schedule,
    /// from the settings it is always shown. A good rating opens the app's store page.
    /// </summary>
    public class RatingReviewInteractor : IRatingReviewInteractor
    {
        private readonly Fragment _parentView;

        public RatingReviewInteractor(Fragment parentView)
        {
            _parentView = parentView;
        }

        public IRatingReviewMailView CreateRatingReviewMailViewOrDefault()
        {
            // Returns null when the fragment is not attached to an activity, so callers must
            // handle null.
            return _parentView.Activity == null ? null : new RatingReviewMailView(_parentView);
        }

        public void ShowRatingReviewControllerIfNeeded(bool onDashboard)
        {
            var context = _parentView.Context;
            var propertiesProvider = new FeedbackDialogPropertiesProvider(context);
            var appVersion = new AndroidDeviceInfo().AppVersion;
            var metricaReporter = Core.Helpers.SharedLogic.YandexMetricaReporter;
            ReviewAlertPresenter presenter = onDashboard
                ? new AutomaticReviewAlertPresenter(propertiesProvider, appVersion, this, ApplicationManager.Log, metricaReporter)
                : (ReviewAlertPresenter)new UserReviewAlertPresenter(propertiesProvider, appVersion, this, ApplicationManager.Log, metricaReporter);
            // The context is captured when the prompt is built and is used later when the rating
            // arrives.
            presenter.GoodRated += () => OpenStorePage(context);
            presenter.ShowReviewAlertControllerIfNeeded(new RatingReviewAlertView(onDashboard, presenter, _parentView));
        }

        private static void OpenStorePage(Context context)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + context.PackageName));
            // NewTask lets the store page start from any context; Android requires this flag when
            // the context is not an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
