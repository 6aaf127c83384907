/*
 * Image button that shows its state by recoloring its image with a color filter: a resource color
 * while pressed, white when released or enabled, and gray when disabled. Every constructor calls
 * Initialize, so the three colors are set before a touch or Enabled change uses them.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;

using Brirarel.Util;

namespace Brirarel.Views
{
    public class TintableImageButton : AppCompatImageButton
    {
        private Color _pressedColor;
        private Color _defaultColor;
        private Color _disabledColor;

        public TintableImageButton(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public TintableImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public TintableImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TintableImageButton(Context context) : base(context)
        {
            Initialize();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // While disabled, touches skip the tint changes so the gray stays, but still reach the
            // base class.
            if (!Enabled)
            {
                return base.OnTouchEvent(e);
            }

            // Only Down, Up and Cancel change the tint, so Move keeps the pressed color while a
            // finger drags.
            if (e.Action == MotionEventActions.Down)
            {
                SetColorFilter(_pressedColor);
            }

            if (e.Action == MotionEventActions.Cancel || e.Action == MotionEventActions.Up)
            {
                SetColorFilter(_defaultColor);
            }

            return base.OnTouchEvent(e);
        }

        private void Initialize()
        {
            _pressedColor = AndroidColorUtils.GetColorFromResources(Context, Resource.Color.thirdGradientColor);
            _defaultColor = Color.White;
            _disabledColor = Color.Gray;
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                // Setting Enabled applies its tint at once: false gives gray, true restores white.
                SetColorFilter(value ? _defaultColor : _disabledColor);
            }
        }
    }
}
