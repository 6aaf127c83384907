/*
 * Routes each touch on the video view first to a tap detector supplied by the caller. Only if that
 * detector does not consume it does the touch reach a pinch detector, which forwards scaling to
 * the view set through SetZoomableView.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using System;

namespace Brirarel.Views.VideoPlayer
{
    using Manager;
    using Brirarel.Views.Zoom;

    public class VideoPlayerViewTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        private readonly GestureDetector _tapGestureDetector;
        private readonly ScaleGestureDetector _scaleGestureDetector;
        private readonly VideoPlayerScaleGestureListener _scaleGestureListener;

        public VideoPlayerViewTouchListener(Context context,   GestureDetector tapGestureDetector)
        {
            _tapGestureDetector = tapGestureDetector;            
            _scaleGestureListener = new VideoPlayerScaleGestureListener();
            _scaleGestureDetector = new ScaleGestureDetector(context, _scaleGestureListener);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            try
            {
                var isEventProcessed = _tapGestureDetector.OnTouchEvent(e);
                if (isEventProcessed)
                    return true;

                // A consumed tap never reaches the scale detector, so that event does not count
                // toward a pinch.
                return _scaleGestureDetector.OnTouchEvent(e);
            }
            catch (ObjectDisposedException exception) // Так быть не должно
            {
                // A disposed detector is logged and the touch reported as not handled instead of
                // throwing out of the callback.
                ApplicationManager.Log.LogError(
                    exception, 
                    "d7f2f511-16a8-4941-b2b9-e2ac11dd2fc2",
                    "Объект детектора жестов очищен",
                    false);
                return false;
            }
        }

        /// <summary>
        /// Until this is called the scale listener has no view and pinches change nothing.
        /// </summary>
        public void SetZoomableView(ZoomableView view)
        {
            _scaleGestureListener.View = view;
        }
    }
}
