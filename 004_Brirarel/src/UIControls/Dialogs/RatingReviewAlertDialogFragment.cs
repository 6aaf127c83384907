/*
 * Dialog fragment that asks the user to rate the app with five stars and optional written
 * feedback. NewInstance stores whether the don't-ask-again checkbox is shown, and OnCreate
 * restores that flag from saved state or the arguments. OnCreateView binds the views, sets
 * localized texts and wires the handlers. Choosing a star colours the stars up to it, shows the
 * feedback box for low ratings and the message for high ones, enables the Rate button and raises
 * RatingChanged. The checkbox and the Rate and Hide buttons raise their own events, and the two
 * buttons also close the dialog.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content.Res;
using Android.Views;
using Android.Widget;

namespace Brirarel.UIControls.Dialogs
{
    internal class RatingReviewAlertDialogFragment : DialogFragment
    {
        private static readonly string RatingCheckboxVisibleBundleKey = "com.brirarel.mobile.RatingCheckboxVisible";

        /// <summary>
        /// Raised with the rating from 1 to 5, one more than the zero-based star index.
        /// </summary>
        public event Action<int> RatingChanged;

        public event Action<bool> NeverAskAgainValueChanged;

        public event Action RateOfAppCanceled;

        /// <summary>
        /// Carries the feedback box text as it stands, whether or not the box is visible at that
        /// moment.
        /// </summary>
        public event Action<string> AppRated;

        private ImageView[] _stars;

        /// <summary>
        /// Becomes true when the key is absent from the saved state or arguments; with neither
        /// present, it stays false.
        /// </summary>
        private bool _dontAskAgainVisible;

        private TextView _title;
        private ImageView _oneStar;
        private ImageView _twoStar;
        private ImageView _threeStar;
        private ImageView _fourStar;
        private ImageView _fiveStar;
        private TextView _message;
        private TextInputLayout _feedbackLayout;
        private TextInputEditText _feedback;
        private CheckBox _dontAskAgain;
        private Button _done;
        private Button _cancel;

        /// <summary>
        /// Parameterless constructor the framework uses when it recreates the fragment; setup comes
        /// from the arguments, not from constructor parameters.
        /// </summary>
        public RatingReviewAlertDialogFragment ()
        {
        }

        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java instance.
        /// </summary>
        public RatingReviewAlertDialogFragment (IntPtr intPtr, JniHandleOwnership ownership)
            : base (intPtr, ownership)
        {
        }

        public static RatingReviewAlertDialogFragment NewInstance (bool isDontAskAgainCheckboxVisible)
        {
            var fragment = new RatingReviewAlertDialogFragment();
            var arguments = new Bundle();

            arguments.PutBoolean(RatingCheckboxVisibleBundleKey, isDontAskAgainCheckboxVisible);
            fragment.Arguments = arguments;

            return fragment;
        }

        public override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (savedInstanceState != null)
            {
                _dontAskAgainVisible = savedInstanceState.GetBoolean(RatingCheckboxVisibleBundleKey,
                    true);

                return;
            }

            if (Arguments != null) 
            {
                _dontAskAgainVisible = Arguments.GetBoolean(RatingCheckboxVisibleBundleKey,
                    true);
            }
        }

        public override void OnSaveInstanceState (Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutBoolean(RatingCheckboxVisibleBundleKey, _dontAskAgainVisible);
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.rating_review_alert_view, container);

            _title = view.FindViewById<TextView>(Resource.Id.reviewAlertTitle);
            _oneStar = view.FindViewById<ImageView>(Resource.Id.star_1);
            _twoStar = view.FindViewById<ImageView>(Resource.Id.star_2);
            _threeStar = view.FindViewById<ImageView>(Resource.Id.star_3);
            _fourStar = view.FindViewById<ImageView>(Resource.Id.star_4);
            _fiveStar = view.FindViewById<ImageView>(Resource.Id.star_5);
            _message = view.FindViewById<TextView>(Resource.Id.message);
            _feedbackLayout = view.FindViewById<TextInputLayout>(Resource.Id.feedback_wrapper);
            _feedback = view.FindViewById<TextInputEditText>(Resource.Id.feedback);
            _dontAskAgain = view.FindViewById<CheckBox>(Resource.Id.doNotShowAgainCheckBox);
            _done = view.FindViewById<Button>(Resource.Id.yesButton);
            _cancel = view.FindViewById<Button>(Resource.Id.noButton);
            // Ordered by star index, so _stars[i] is the star that OnStarClicked(i) refers to when
            // colouring.
            _stars = new [] { _oneStar, _twoStar, _threeStar, _fourStar, _fiveStar };

            _oneStar.Click += (sender, e) => OnStarClicked(0);
            _twoStar.Click += (sender, e) => OnStarClicked(1);
            _threeStar.Click += (sender, e) => OnStarClicked(2);
            _fourStar.Click += (sender, e) => OnStarClicked(3);
            _fiveStar.Click += (sender, e) => OnStarClicked(4);

            // All stars start grey; the orange fill appears only after a star is chosen.
            foreach (var image in _stars) 
            {
                image.SetColorFilter(Color.Gray);
            }

            _title.Text = Localization.CustomLocalization.Strings.LikeMc;
            _message.Text = Localization.CustomLocalization.Strings.PleaseRateApp;
            _done.Text = Localization.CustomLocalization.Strings.Rate;
            _cancel.Text = Localization.CustomLocalization.Strings.Hide;
            _dontAskAgain.Text = Localization.CustomLocalization.Strings.DoNotShowAgain;
            _feedbackLayout.Hint = Localization.CustomLocalization.Strings.DeveloperFeedback;

            if(!_dontAskAgainVisible)
                _dontAskAgain.Visibility = ViewStates.Gone;

            // The feedback box stays hidden until a low star is chosen.
            _feedbackLayout.Visibility = ViewStates.Gone;
            
            _dontAskAgain.CheckedChange += OnCheckboxValueChanged;
            _done.Click += OnRatingReviewFinished;
            // Rate cannot be pressed until a star has been chosen, because only OnStarClicked
            // enables it.
            _done.Enabled = false;
            _done.SetTextColor(Color.Gray);

            _cancel.Click += OnRatingReviewCanceled;

            // Only outside taps are blocked. A back press can still close the dialog, and that
            // path does not raise RateOfAppCanceled.
            Dialog.SetCanceledOnTouchOutside(false);

            return view;
        }

        public override void OnDestroy ()
        {
            // Clear event listeners.
            RatingChanged = null;
            NeverAskAgainValueChanged = null;
            RateOfAppCanceled = null;
            AppRated = null;

            base.OnDestroy();
        }

        private void OnStarClicked(int starPosition)
        {
            if (starPosition > 4) {
				Dismiss();
				return;
			}

            // Example: the third star (index 2) or lower shows the feedback box and hides the
            // message; the fourth or fifth (index 3 or 4) does the reverse.
            if (starPosition > 2)
            {
                _feedbackLayout.Visibility = ViewStates.Gone;
                _message.Visibility = ViewStates.Visible;
            }
            else
            {
                _feedbackLayout.Visibility = ViewStates.Visible;
                _message.Visibility = ViewStates.Gone;
            }

            // GetColor returns a packed ARGB int, which is wrapped in a Color for SetTextColor.
            var colorId = ResourcesCompat.GetColor(Resources, Resource.Color.red_accent, null);
            var color = new Color(colorId);
            _done.SetTextColor(color);

            _done.Enabled = true;

            // Raise the event.
            RatingChanged?.Invoke(starPosition + 1);

            try {
                // Example: index 2 colours stars 0 to 2 orange and stars 3 and 4 grey, so picking
                // a lower star after a higher one shrinks the fill.
                for (var i = 0; i < _stars.Length; i ++) 
                {
                    if (i <= starPosition) 
                    {
                        _stars[i].SetColorFilter(Color.Orange);
                    } 
                    else 
                    {
                        _stars[i].SetColorFilter(Color.Gray);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here is logged, not thrown; RatingChanged has already been raised by
                // this point.
                Manager.ApplicationManager.Log.LogError(ex,
                    "05a3c4dc-e794-43d4-88c9-7425ee6a4971",
                    "Ошибка обработки нажатия на звезду в окошке отзывов");
            }
        }

        private void OnCheckboxValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Raise the event.
            NeverAskAgainValueChanged?.Invoke(e.IsChecked);
        }

        private void OnRatingReviewCanceled(object sender, EventArgs e)
        {
            RateOfAppCanceled?.Invoke();
            // The event is raised before Dismiss, while the handlers are still attached; OnDestroy
            // clears them later.
            Dismiss();
        }

        private void OnRatingReviewFinished(object sender, EventArgs e)
        {
            // Raise the event.
            AppRated?.Invoke(_feedback.Text);
            Dismiss();
        }
    }
}
