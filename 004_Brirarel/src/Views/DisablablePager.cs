/*
 * A ViewPager whose swiping can be switched on and off by an assigned provider; with no provider
 * set, paging stays enabled.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Brirarel.Views
{
	public class DisablablePager : ViewPager
	{
	    public IPagingAvailabilityProvider PagingAvailabilityProvider { get; set; }

        public DisablablePager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

        public DisablablePager(Context context) : base(context)
		{
		}

        public DisablablePager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

	    public override bool OnTouchEvent(MotionEvent e)
        {
		    // When paging is disabled the && short-circuits, so the base pager never sees the
		    // event and false is returned.
		    return (PagingAvailabilityProvider?.IsPagingEnabled()??true) && base.OnTouchEvent(e);
		}

	    public override bool OnInterceptTouchEvent(MotionEvent ev)
	    {
	        try
	        {
	            return (PagingAvailabilityProvider?.IsPagingEnabled() ?? true) && base.OnInterceptTouchEvent(ev);
	        }
	        catch (IllegalArgumentException)
	        {
	            // If base interception throws IllegalArgumentException, the pager claims the event
	            // by returning true instead of letting the exception escape.
	            return true;
	        }
	    }
	}
}
