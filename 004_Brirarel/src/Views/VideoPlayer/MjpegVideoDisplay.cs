/*
 * Shows a video stream as a sequence of bitmaps in a frame layout: an image view filling the
 * layout at its aspect ratio, with a centered spinner on top. ShowFrame replaces the image and
 * hides the spinner; SetState(WaitingForFrames) shows it again. The spinner is visible from
 * construction until the first frame arrives.
 */
namespace Brirarel.Views.VideoPlayer
{
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using System;
    using Android.Support.V7.Widget;

    public class MjpegVideoDisplay : FrameLayout
    {
        public AppCompatImageView Display { get; private set; }
        public ProgressBar LoadingIndicator { get; private set; }

        public MjpegVideoDisplay(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            :base(javaReference, transfer)
        {
            Initialize();
        }

        public MjpegVideoDisplay(Context context) : base(context)
        {
            Initialize();
        }

        public MjpegVideoDisplay(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MjpegVideoDisplay(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }        

        public void ShowFrame(Bitmap bitmap)
        {
            Display.SetImageBitmap(bitmap);
            SetState(State.ShowingFrames);
        }

        /// <summary>
        /// Only WaitingForFrames and ShowingFrames act, and every other value leaves the spinner as
        /// it is. Changes are immediate, unlike the fades in MultipictureCell.
        /// </summary>
        public void SetState(State state)
        {
            switch (state)
            {
                case State.WaitingForFrames:
                    LoadingIndicator.Visibility = ViewStates.Visible;
                    break;
                case State.ShowingFrames:
                    LoadingIndicator.Visibility = ViewStates.Invisible;
                    break;
            }
        }

        private void Initialize()
        {
            var display = new AppCompatImageView(Context);
            var displayLayout = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            display.SetAdjustViewBounds(true);
            // FitCenter scales the whole frame into the view without cropping or distortion.
            display.SetScaleType(ImageView.ScaleType.FitCenter);
            display.LayoutParameters = displayLayout;

            var loadingIndicator = new ProgressBar(Context);
            var loadingIndicatorLayout = new FrameLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            loadingIndicatorLayout.Gravity = GravityFlags.Center;
            loadingIndicator.LayoutParameters = loadingIndicatorLayout;
            // Multiply tints the spinner's drawable light gray.
            loadingIndicator.IndeterminateDrawable.SetColorFilter(Color.LightGray, PorterDuff.Mode.Multiply);

            Display = display;
            LoadingIndicator = loadingIndicator;

            // Added after the image, so the spinner is drawn over it.
            AddView(Display);
            AddView(loadingIndicator);
        }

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
}
