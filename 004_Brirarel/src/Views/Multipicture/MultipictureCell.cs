/*
 * Builds one tile of a multi-camera grid in code. The tile has a one-line title on top and,
 * stacked below it, an add-camera icon, the frame image, a text placeholder and a container
 * holding a spinner, with later children drawn over earlier ones. Callers bind a camera through
 * CameraId, push bitmaps through ShowFrame, ShowPreview or ShowBitmap, and switch the look with
 * SetState. Most states act only once CameraId is set, and they fade views in or out through
 * AnimateVisibilityChanges, whose two listener classes change Visibility at the start of a reveal
 * and at the end of a fade. Whether frames are stretched or fitted depends on a proportions mode
 * read from preferences when the cell is built.
 */
namespace Brirarel.Views.Multipicture
{
    using Android.Animation;
    using Android.Content;
    using Android.Graphics;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Core.Helpers.Helpers;
    using Brirarel.Util;
    using System;

    public class MultipictureCell : RelativeLayout
    {
        public TextView Title { get; private set; }
        public ImageView Frame { get; private set; }
        public ImageView AddCameraPlaceholder { get; private set; }
        public TextView PlaceHolder { get; private set; }
        /// <summary>
        /// Spinner inside the private container; SetState shows and hides the container, not this
        /// bar.
        /// </summary>
        public ProgressBar LoadingIndicator { get; private set; }

        /// <summary>
        /// Id given to the title so the other children can be placed Below it, since RelativeLayout
        /// rules need the anchor view to have an id.
        /// </summary>
        private const int TitleViewId = 1;
        /// <summary>
        /// Used as margin on every side of each child and as padding inside the frame, passed
        /// straight to SetMargins and SetPadding, which take pixels.
        /// </summary>
        private const int MarginDp = 1;
        /// <summary>
        /// Fade length in milliseconds, also the default duration of AnimateVisibilityChanges.
        /// </summary>
        private const int FadeOutDuration = 500;

        private RelativeLayout _loadingIndicatorContainer;
        /// <summary>
        /// Read once in Initialize; GetScaleType combines it with each frame's size.
        /// </summary>
        private ProportionMode _proportionsMode;

        /// <summary>
        /// A cell counts as empty while CameraId is Guid.Empty, the value Initialize sets; SetState
        /// skips most states for empty cells.
        /// </summary>
        public bool IsEmpty { get { return CameraId == Guid.Empty; }}
        public Guid CameraId { get; set; }
        public int Position { get; set; }        

        public MultipictureCell(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MultipictureCell(Context context) : base(context)
        {
            Initialize();
        }

        public MultipictureCell(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MultipictureCell(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Picks the scale type for this bitmap's size before showing it, then moves to
        /// ShowingFrames, which fades the frame in and the placeholder and spinner out if a camera
        /// is bound.
        /// </summary>
        public void ShowFrame(Bitmap bitmap)
        {
            var scaleType = GetScaleType(bitmap.Width, bitmap.Height);
            Frame.SetScaleType(scaleType);
            Frame.SetImageBitmap(bitmap);
            SetState(State.ShowingFrames);
        }

        /// <summary>
        /// Only swaps the bitmap: unlike ShowFrame it keeps the current scale type and leaves all
        /// visibility as it is.
        /// </summary>
        public void ShowPreview(Bitmap bitmap)
        {
            Frame.SetImageBitmap(bitmap);
        }

        /// <summary>
        /// CameraNotSelected and None set visibility at once, without animation and even for an
        /// empty cell, while the other visual states return early while IsEmpty is true and fade
        /// views instead; DeleteCamera and AddCamera change nothing here.
        /// </summary>
        public void SetState(State state)
        {
            switch (state)
            {
                case State.CameraNotSelected:
                    PlaceHolder.Visibility = ViewStates.Invisible;
                    Title.Text = Localization.CustomLocalization.Strings.CameraNotSelected;
                    Frame.Visibility = ViewStates.Invisible;
                    _loadingIndicatorContainer.Visibility = ViewStates.Invisible;
                    break;
                case State.WaitingForFrames:
                    // WaitingForFrames leaves the frame untouched, so the last image stays
                    // underneath the spinner container, which is drawn above it with its own
                    // background.
                    if (IsEmpty) return;
                    AnimateVisibilityChanges(_loadingIndicatorContainer, ViewStates.Visible);
                    AnimateVisibilityChanges(PlaceHolder, ViewStates.Invisible, FadeOutDuration);
                    break;
                case State.NoConnetion:
                    if (IsEmpty) return;
                    PlaceHolder.Text = Localization.CustomLocalization.Strings.NoConnect;
                    AnimateVisibilityChanges(PlaceHolder, ViewStates.Visible, FadeOutDuration);
                    AnimateVisibilityChanges(Frame, ViewStates.Invisible, FadeOutDuration);
                    AnimateVisibilityChanges(_loadingIndicatorContainer, ViewStates.Invisible, FadeOutDuration);
                    break;
                case State.NoAuthorization:
                    if (IsEmpty) return;
                    PlaceHolder.Text = Localization.CustomLocalization.Strings.NoAuthorization;
                    AnimateVisibilityChanges(PlaceHolder, ViewStates.Visible, FadeOutDuration);
                    AnimateVisibilityChanges(Frame, ViewStates.Invisible, FadeOutDuration);
                    AnimateVisibilityChanges(_loadingIndicatorContainer, ViewStates.Invisible, FadeOutDuration);
                    break;
                case State.ShowingFrames:
                    if (IsEmpty) return;
                    AnimateVisibilityChanges(PlaceHolder, ViewStates.Invisible, FadeOutDuration);
                    AnimateVisibilityChanges(Frame, ViewStates.Visible, FadeOutDuration);
                    AnimateVisibilityChanges(_loadingIndicatorContainer, ViewStates.Invisible, FadeOutDuration);
                    break;
                case State.DeleteCamera:
                    break;
                case State.AddCamera:
                    break;
                case State.None:
                    PlaceHolder.Visibility = ViewStates.Invisible;
                    Frame.Visibility = ViewStates.Invisible;
                    _loadingIndicatorContainer.Visibility = ViewStates.Invisible;
                    break;
            }
        }

        public ViewStates GetLoadingIndicatorContainerVisibility()
        {
            return _loadingIndicatorContainer.Visibility;
        }

        public void RemoveImage()
        {
            BitmapHelper.RecycleBitmap(Frame);
        }

        public void ShowBitmap(Bitmap bitmap)
        {
            Frame.SetImageBitmap(bitmap);
        }

        /// <summary>
        /// Switches at once without fading; the icon lies under the frame, placeholder and spinner
        /// container, so it shows only where those are invisible.
        /// </summary>
        public void ToggleAddCameraPlaceHolder(bool isVisible)
        {
            AddCameraPlaceholder.Visibility = isVisible ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// Called from every constructor, so all children and the container exist before any public
        /// method runs.
        /// </summary>
        private void Initialize()
        {
            CameraId = Guid.Empty;

            // Cell background, seen behind the transparent title, around the children's margins
            // and wherever all children are invisible.
            SetBackgroundResource(Resource.Drawable.NoCameraPlaceholder);

            var title = new TextView(Context);
            var titleLayout = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            titleLayout.AddRule(LayoutRules.AlignParentTop);
            SetMarginForLayoutParameters(titleLayout, MarginDp);
            title.Id = TitleViewId;
            title.SetTextColor(Color.White);
            title.SetBackgroundColor(Color.Transparent);
            title.Gravity = GravityFlags.CenterHorizontal;
            title.LayoutParameters = titleLayout;
            title.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            // One line cut with an ellipsis, so a long camera name keeps the title one line high
            // and does not push the views below it down.
            title.SetMaxLines(1);

            var frame = new ImageView(Context);
            var frameLayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            SetMarginForLayoutParameters(frameLayoutParameters, MarginDp);
            frameLayoutParameters.AddRule(LayoutRules.Below, title.Id);
            frame.SetAdjustViewBounds(true);
            // Read once here; a later preference change does not reach an existing cell.
            _proportionsMode = Brirarel.Util.PreferencesHelper.GetProporionsMode(Context);
            frame.LayoutParameters = frameLayoutParameters;
            frame.SetPadding(MarginDp, MarginDp, MarginDp, MarginDp);
            frame.SetBackgroundColor(AndroidColorUtils.GetColorFromResources(Context, Resource.Color.NoConnectCameraBackground));

            var placeHolder = new TextView(Context);
            var placeHolderLayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            placeHolderLayoutParameters.AddRule(LayoutRules.Below, title.Id);
            SetMarginForLayoutParameters(placeHolderLayoutParameters, MarginDp);
            placeHolder.LayoutParameters = placeHolderLayoutParameters;
            placeHolder.Gravity = GravityFlags.Center;
            placeHolder.SetTextColor(Color.Gray);
            placeHolder.SetBackgroundColor(AndroidColorUtils.GetColorFromResources(Context, Resource.Color.NoConnectCameraBackground));
            // Starts hidden; the states that need a message set its text and fade it in.
            placeHolder.Visibility = ViewStates.Invisible;

            var addCameraPlaceholder = new ImageView(Context);
            var addCameraPlaceholderLayout = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            SetMarginForLayoutParameters(addCameraPlaceholderLayout, MarginDp);
            addCameraPlaceholderLayout.AddRule(LayoutRules.Below, title.Id);
            addCameraPlaceholder.SetAdjustViewBounds(true);
            addCameraPlaceholder.LayoutParameters = addCameraPlaceholderLayout;
            // A fixed 80-pixel inset on every side keeps the add icon small inside the tile.
            addCameraPlaceholder.SetPadding(80, 80, 80, 80);
            addCameraPlaceholder.SetBackgroundColor(Color.Transparent);
            addCameraPlaceholder.SetImageResource(Resource.Drawable.ic_add);
            // Gray at alpha 100 of 255 draws the icon as a faint gray.
            addCameraPlaceholder.SetColorFilter(new Color(Color.Gray.R,Color.Gray.G,Color.Gray.B,100));

            _loadingIndicatorContainer = new RelativeLayout(Context);
            var loadingIndicatorContainerLayout = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            loadingIndicatorContainerLayout.AddRule(LayoutRules.Below, title.Id);
            SetMarginForLayoutParameters(loadingIndicatorContainerLayout, MarginDp);
            _loadingIndicatorContainer.SetBackgroundColor(AndroidColorUtils.GetColorFromResources(Context, Resource.Color.NoConnectCameraBackground));
            _loadingIndicatorContainer.LayoutParameters = loadingIndicatorContainerLayout;

            var loadingIndicator = new ProgressBar(Context);
            var loadingIndicatorLayout = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            loadingIndicatorLayout.AddRule(LayoutRules.CenterInParent);
            loadingIndicator.LayoutParameters = loadingIndicatorLayout;
            // Multiply blends the spinner's drawable with light gray to tint it.
            loadingIndicator.IndeterminateDrawable.SetColorFilter(Color.LightGray, PorterDuff.Mode.Multiply);
            _loadingIndicatorContainer.AddView(loadingIndicator);

            Frame = frame;
            Title = title;
            AddCameraPlaceholder = addCameraPlaceholder;
            PlaceHolder = placeHolder;
            LoadingIndicator = loadingIndicator;

            // Add order is drawing order: later views are drawn over earlier ones, so the spinner
            // container covers everything below the title when visible.
            AddView(Title);
            AddView(AddCameraPlaceholder);
            AddView(Frame);
            AddView(PlaceHolder);
            AddView(_loadingIndicatorContainer);

            // Runs while CameraId is still Guid.Empty, so SetState returns at its IsEmpty check;
            // the visibilities left above, with frame, icon and spinner container visible and
            // placeholder hidden, are the starting look.
            SetState(State.WaitingForFrames);
        }

        /// <summary>
        /// Going Invisible animates alpha to 0 and hides the view when the fade ends; any other
        /// target animates alpha to 1, with the reveal listener first making the view visible at
        /// alpha 0.
        /// </summary>
        private void AnimateVisibilityChanges(View v, ViewStates state, int durationMs = FadeOutDuration)
        {
            // Compares Visibility, which a fade-out changes only when it ends, so during a running
            // fade-out a request to show the same view stops here.
            if (v.Visibility == state)
                return;

            if (state == ViewStates.Invisible)
            {
                v.Animate().Alpha(0).SetDuration(durationMs).SetListener(new FadeAnimationListener(v));
                return;
            }

            v.Animate().Alpha(1).SetDuration(durationMs).SetListener(new RevealAnimationListener(v));
        }

        private static void SetMarginForLayoutParameters(RelativeLayout.LayoutParams parameters, int margin)
        {
            parameters.SetMargins(margin, margin, margin, margin);
        }

        /// <summary>
        /// Frame.Width and Frame.Height are the laid-out size, zero before the first layout pass.
        /// Stretch maps to FitXy, which fills the view and may distort; any other mode maps to
        /// FitCenter, which keeps the aspect ratio.
        /// </summary>
        private ImageView.ScaleType GetScaleType(int videoFrameWidth, int videoFrameHeight)
        {
            var proportionsMode = ProportionsModeCalculator.CalculateProportionsMode(
                _proportionsMode,
                videoFrameWidth,
                videoFrameHeight,
                Frame.Width,
                Frame.Height);

            return proportionsMode == ProportionMode.Stretch
                ? ImageView.ScaleType.FitXy
                : ImageView.ScaleType.FitCenter;
        }

        /// <summary>
        /// Values accepted by SetState; which of them change anything is decided by its switch.
        /// </summary>
        public enum State
        {
            CameraNotSelected,
            WaitingForFrames,
            NoConnetion,
            NoAuthorization,
            ShowingFrames,
            DeleteCamera,
            AddCamera,
            None
        }
    }

    /// <summary>
    /// Hides the view when its alpha animation ends, so a faded view stops being visible and the
    /// Visibility check in AnimateVisibilityChanges sees the change.
    /// </summary>
    public class FadeAnimationListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        private readonly View _view;

        public FadeAnimationListener(View view)
        {
            _view = view;
        }

        public void OnAnimationCancel(Animator animation)
        {

        }

        public void OnAnimationEnd(Animator animation)
        {
            _view.Visibility = ViewStates.Invisible;
        }

        public void OnAnimationRepeat(Animator animation)
        {

        }

        public void OnAnimationStart(Animator animation)
        {

        }
    }

    /// <summary>
    /// Makes the view visible at alpha 0 as the fade-in starts, so it appears from transparent
    /// instead of jumping to its previous alpha.
    /// </summary>
    public class RevealAnimationListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        private readonly View _view;

        public RevealAnimationListener(View view)
        {
            _view = view;
        }

        public void OnAnimationCancel(Animator animation)
        {

        }

        public void OnAnimationEnd(Animator animation)
        {

        }

        public void OnAnimationRepeat(Animator animation)
        {
            
        }

        public void OnAnimationStart(Animator animation)
        {
            _view.Alpha = 0;
            _view.Visibility = ViewStates.Visible;
        }
    }
}
