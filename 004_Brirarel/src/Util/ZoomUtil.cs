/*
 * Turns touch gestures into a zoom coefficient and a pan position. The result is either a cropped
 * Bitmap (the MJPEG path) or a ScalingParams for the caller to apply. _zoomKf is the visible
 * fraction of the frame: 1 shows it all and smaller values zoom in. Buttons step it by a factor of
 * 0.9, while pinches change it in proportion to the change in finger spread relative to the
 * display diagonal. SetDisplayParams must run first: until then GetScalingParams and
 * GetShiftParams return null and GetScalingBitmap returns its input unchanged. Touch handlers
 * discard events that arrive too soon or too late after the previous one and only re-anchor on
 * them.
 */
using System;
using System.Drawing;
using Android.Graphics;
using Android.Views;
using Core.Helpers;
using Point = System.Drawing.Point;
using Bitmap = Android.Graphics.Bitmap;

namespace Brirarel.Util
{
    /// <summary>
    /// Zoom coefficient plus a point whose meaning depends on the producer: the pinch centre from
    /// GetScalingParams, or the scaled pan offset from GetShiftParams.
    /// </summary>
    public class ScalingParams
    {
        public double ZoomKoef { get; private set; }
        public Point Offset { get; set; }

        public ScalingParams(double zoomKoef, Point offset)
        {
            ZoomKoef = zoomKoef;
            this.Offset = offset;
        }
    }

    public class ZoomUtil
    {
        /// <summary>
        /// Multiplier on the relative spread change in CalculateZoomCoef; larger values make
        /// pinches zoom faster.
        /// </summary>
        private const double _zoomSpeedKoef = 8.0f;


        private double _zoomKf = 1.0f;
        private double _maxLen;
        /// <summary>
        /// Lower zoom bound set by SetDisplayParams. In MJPEG mode it is the short side divided by
        /// 1.33, and zoom stops once it times _zoomKf drops below 80. For a 1280x720 display that
        /// gives 720/1.33 ≈ 541, so _zoomKf stays above about 0.148. Otherwise it is the long side
        /// divided by 10000, which is a direct floor on _zoomKf (for example 0.128 at 1280).
        /// </summary>
        private double _zoomLimeter;

        double _displayProp;
        double _displayDiagonal;

        float _touchCoordinateX;
        float _touchCoordinateY;

        /// <summary>
        /// Pan centre in bitmap pixels; GetScalingBitmap rewrites it to the centre of the clamped
        /// crop.
        /// </summary>
        private int _deltaX;
        private int _deltaY;

        /// <summary>
        /// Timestamps of the last accepted single-touch and multi-touch events, used for the gap
        /// checks.
        /// </summary>
        private DateTime _timeProtect;
        private DateTime _motionEventTime;

        private bool _mjpegMode;

        /// <summary>
        /// Top-left corner of the last crop, reported as the offset by the Try methods.
        /// </summary>
        private int _mjpegOffsetX;
        private int _mjpegOffsetY;

        public ZoomUtil(bool mjpegMode)
        {
            _mjpegMode = mjpegMode;
        }


        public void SetDisplayParams(int width, int height)
        {
            _displayProp = (double)width / height;
            _displayDiagonal = Math.Sqrt((double)(height * height + width * width));

            // A landscape display (width > height) uses its height, otherwise its width, for the
            // MJPEG limit.
            if (_mjpegMode)
                _zoomLimeter = width > height ? height / 1.33 : width / 1.33;
            else
                _zoomLimeter = width > height ? width / 10000.0 : height / 10000.0;
        }

        public double GetZoomKf()
        {
            return _zoomKf;
        }

        public void ResetDisplayParams()
        {
            _zoomKf = 1.0f;
            _displayProp = _displayDiagonal = 0.0f;
        }

        /// <summary>
        /// True only while zoomed in, meaning strictly between 0 and 1.
        /// </summary>
        public bool IsScalingCoefficientUnequalOne()
        {
            return _zoomKf > 0 && _zoomKf < 1;
        }

        public double GetDisplayProportion()
        {
            return _displayProp;
        }

        /// <summary>
        /// Each step multiplies by 0.9, so 1 becomes 0.9 and then 0.81. A step that would pass the
        /// limit is divided back out, leaving the value at its last allowed level.
        /// </summary>
        public double CalcStepZoomInKoef()
        {
            _zoomKf *= 0.90f;
            if (_mjpegMode ? (_zoomLimeter * _zoomKf < 80) : ((_zoomKf) < (_zoomLimeter)))
                _zoomKf /= 0.90f;

            return _zoomKf;
        }

        /// <summary>
        /// Divides by 0.9 and clamps at 1, so repeated zoom-out ends exactly at full view.
        /// </summary>
        public double CalcStepZoomOutKoef()
        {
            _zoomKf /= 0.90f;
            if (_zoomKf > 1.0f) _zoomKf = 1; ;

            return _zoomKf;
        }

        public Bitmap PictureZoomIn(Bitmap sourceBitmap)
        {
            if (sourceBitmap == null) return null;

            CalcStepZoomInKoef();
            return GetScalingBitmap(sourceBitmap);
        }

        public Bitmap PictureZoomOut(Bitmap sourceBitmap)
        {
            if (sourceBitmap == null) return null;

            CalcStepZoomOutKoef();
            // Returns null once fully zoomed out, meaning the caller should show the whole frame.
            return _zoomKf != 1f ? GetScalingBitmap(sourceBitmap) : null;
        }

        public bool TryGetScalingBitmapByMultiTouch(Bitmap bmp, MotionEvent e, out Bitmap scalingBmp, out Point offset)
        {
            offset = Point.Empty;
            scalingBmp = null;
            // ProcessMiltiTouch updates _zoomKf, and the crop is built only when the pinch was
            // accepted.
            if (ProcessMiltiTouch(e))
            {
                scalingBmp = GetScalingBitmap(bmp);
                offset = new Point(_mjpegOffsetX, _mjpegOffsetY);
            }

            return (scalingBmp != null);
        }

        public ScalingParams GetScalingParams(MotionEvent e)
        {
            // A zero diagonal means SetDisplayParams has not been called or was reset.
            if (_displayDiagonal == 0) return null;

            if (ProcessMiltiTouch(e))
                return new ScalingParams(_zoomKf, CalculateCentreOfPolygon(e));
            else
                return null;
        }

        public ScalingParams GetShiftParams(MotionEvent e)
        {
            if (_displayDiagonal == 0) return null;

            if (ProcessSingleTouch(e))
                return new ScalingParams(_zoomKf, new Point((int)(_deltaX * Math.Pow(1.0 / (_zoomKf), 2)), (int)(_deltaY * Math.Pow(1.0 / (_zoomKf), 2))));
            else
                return null;
        }

        public bool TryGetBitmapFragmentBySingleTouch(Bitmap bmp, MotionEvent e, out Bitmap scalingBmp, out Point offset)
        {
            offset = Point.Empty;
            scalingBmp = null;
            // The MJPEG variant also discards events under 10 ms apart and keeps the accumulated
            // pan on a timeout, so a pause does not re-centre the view.
            if (ProcessSingleTouch(e, true))
                scalingBmp = GetScalingBitmap(bmp);

            // Set even when no bitmap was produced, so it holds the origin of the previous crop.
            offset = new Point(_mjpegOffsetX, _mjpegOffsetY);
            return (scalingBmp != null);
        }


        bool ProcessSingleTouch(MotionEvent e, bool mjpeg = false)
        {
            var span = (DateTime.UtcNow - _timeProtect).TotalMilliseconds;
            // A gap outside the window resets the finger anchor, and the event moves nothing.
            // Outside MJPEG mode the lower bound is 0, so only gaps over 200 ms are rejected.
            if (span < (mjpeg ? 10 : 0) || span > 200)
            {
                _timeProtect = DateTime.UtcNow;
                _touchCoordinateX = e.RawX;
                _touchCoordinateY = e.RawY;
                if (!mjpeg)
                    _deltaX = _deltaY = 0;
                return false;
            }

            _timeProtect = DateTime.UtcNow;

            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    _touchCoordinateX = e.RawX;
                    _touchCoordinateY = e.RawY;
                    return false;
                case MotionEventActions.Move:

                    // Dragging right lowers the delta so content follows the finger. Scaling by
                    // _zoomKf makes the same finger travel move fewer bitmap pixels when zoomed
                    // in.
                    _deltaX -= (int)((e.RawX - _touchCoordinateX) * _zoomKf);
                    _deltaY -= (int)((e.RawY - _touchCoordinateY) * _zoomKf);

                    _touchCoordinateX = e.RawX;
                    _touchCoordinateY = e.RawY;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Crops the region the current zoom and pan select. For example, with a 1920x1080 bitmap,
        /// display ratio 16/9 and _zoomKf 0.5: height 540, width 960, and a centre of (960,540)
        /// gives a start of (480,270).
        /// </summary>
        public Bitmap GetScalingBitmap(Bitmap bmp)
        {
            if (bmp == null) return null;
            if (_displayProp == 0) return bmp;

            int deltX = _deltaX;
            int deltY = _deltaY;


            int currW;
            int currH;

            // A portrait display derives height from width; otherwise width is derived from
            // height. The derived side is capped at the bitmap size.
            if (_displayProp < 1)
            {
                currW = (int)(bmp.Width * _zoomKf);
                currH = (int)(currW / _displayProp);
                if (currH > bmp.Height) currH = bmp.Height;
            }
            else
            {
                currH = (int)(bmp.Height * _zoomKf);
                currW = (int)(currH * _displayProp);
                if (currW > bmp.Width) currW = bmp.Width;
            }

            // Near-full zoom snaps to the whole bitmap, so rounding cannot leave a sliver cropped.
            if (_zoomKf >= 0.99f)
            {
                currW = bmp.Width;
                currH = bmp.Height;
            }

            int startX = deltX - currW / 2;
            int startY = deltY - currH / 2;

            // Right and bottom overflow are pulled back one pixel further than the edge, then
            // negative starts are clamped to 0; the left and top clamp wins when the crop is as
            // large as the bitmap.
            if (startX > bmp.Width - currW) startX = bmp.Width - currW - 1;
            if (startY > bmp.Height - currH) startY = bmp.Height - currH - 1;

            if (startX < 0) startX = 0;
            if (startY < 0) startY = 0;

            // Stores the clamped centre, so later drags start from a reachable position instead of
            // building up beyond the edge.
            _deltaX = startX + currW / 2;
            _deltaY = startY + currH / 2;

            _mjpegOffsetX = startX;
            _mjpegOffsetY = startY;

            // A recycled source yields null instead of a crop.
            return bmp.IsRecycled ? null : Bitmap.CreateBitmap(bmp, startX, startY, currW, currH);
        }

        bool ProcessMiltiTouch(MotionEvent e)
        {
            var lastMaxLen = _maxLen;
            // The spread is recorded even when the timing check rejects the event, so the next
            // delta is measured from the latest finger positions.
            _maxLen = CalculateMaxLengthBetweenPointers(e);

            var span = (DateTime.UtcNow - _motionEventTime).TotalMilliseconds;
            // Events closer than 10 ms or further than 200 ms apart only refresh the timestamp and
            // change no zoom.
            if (span < 10 || span > 200)
            {
                _motionEventTime = DateTime.UtcNow;
                return false;
            }

            _motionEventTime = DateTime.UtcNow;
            var deltaLen = _maxLen - lastMaxLen; // >0 - растягиваем ,  <0 - сжимаем
            CalculateZoomCoef(deltaLen);

            // A coefficient outside 0.01..0.99 resets to 1, so pinching back out to near full view
            // returns to no zoom and reports no change.
            if (_zoomKf > 0.01f && _zoomKf < 0.99f) return true;
                else
                {
                    _zoomKf = 1.0f;
                    return false;
                }
        }

        /// <summary>
        /// Averages the pointer positions, with each coordinate truncated to int before summing and
        /// the total divided with integer division.
        /// </summary>
        Point CalculateCentreOfPolygon(MotionEvent e)
        {
            var centrePolygon = new Point(0, 0);

            for (int q = 0; q < e.PointerCount; q++)
            {
                centrePolygon.X += (int)e.GetX(q);
                centrePolygon.Y += (int)e.GetY(q);
            }

            centrePolygon.X /= e.PointerCount;
            centrePolygon.Y /= e.PointerCount;

            return centrePolygon;
        }

        void CalculateZoomCoef(double deltaLen)
        {
            if (_displayDiagonal <= 0) return;
            // The factor is 1 − (spread change / diagonal) × 8. With a diagonal of 1000, fingers
            // moving 25 px apart give 0.8, so the view zooms in.
            _zoomKf *= 1.0f - (deltaLen / _displayDiagonal) * _zoomSpeedKoef;

            // Dividing by the same factor undoes a step that would pass the limit, as in
            // CalcStepZoomInKoef.
            if (_mjpegMode ? (_zoomLimeter * _zoomKf < 80.0) : ((_zoomKf) < (_zoomLimeter)))
                _zoomKf /= 1.0f - (deltaLen / _displayDiagonal) * _zoomSpeedKoef;
        }

        /// <summary>
        /// Largest distance between any two pointers, taken over pairs with j starting at 1; for
        /// two pointers this is simply their distance, and a single pointer gives 0.
        /// </summary>
        double CalculateMaxLengthBetweenPointers(MotionEvent e)
        {
            double maxLen = 0.0;
            int[] XX = new int[e.PointerCount];
            int[] YY = new int[e.PointerCount];

            for (int i = 0; i < e.PointerCount; i++)
            {
                XX[i] = (int)e.GetX(i);
                YY[i] = (int)e.GetY(i);
            }

            for (int i = 0; i < e.PointerCount; i++)
                for (int j = 1; j < e.PointerCount; j++)
                {
                    double currentLen = Math.Sqrt(((XX[i] - XX[j]) * (XX[i] - XX[j])) + ((YY[i] - YY[j]) * (YY[i] - YY[j])));
                    if (currentLen > maxLen)
                        maxLen = currentLen;
                }

            return maxLen;
        }
    }
}
