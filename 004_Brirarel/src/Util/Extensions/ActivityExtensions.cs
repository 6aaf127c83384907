/*
 * Activity extensions that read the default display's metrics to give its size in pixels and in
 * density-independent pixels, its density, and whether its physical diagonal counts as a tablet. A
 * null activity or missing display gives Size.Empty or an unfilled DisplayMetrics instead of
 * throwing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Core.Helpers.Helpers;
using Size = Core.Helpers.Helpers.Size;

namespace Brirarel.Util.Extensions
{
	public static class ActivityExtensions 
	{
		private static double MinimumResolutionForTabletInInches = 6.5;

		public static Size GetDisplaySize(this Activity activity)
		{
			var windowManager = activity?.WindowManager;
			var display = windowManager?.DefaultDisplay;
			if (display == null)
			{
				return Size.Empty;
			}

			var displayMetrics = new DisplayMetrics();
			display.GetMetrics(displayMetrics);

			var width = displayMetrics.WidthPixels;
			var height = displayMetrics.HeightPixels;
			return new Size(width, height);
		}

		public static Size GetDisplaySizeInDp(this Activity activity)
		{
			var displaySize = activity.GetDisplaySize();
			var density = activity.GetDisplayDensity();

			// Example: a width of 1080 px at density 3 gives 360 dp; the int cast then drops any
			// fraction.
			var widthInDp = displaySize.Width / density;
			var heightInDp = displaySize.Height / density;
			return new Size((int)widthInDp, (int)heightInDp);
		}

		public static float GetDisplayDensity(this Activity activity)
		{
			return activity.GetDisplayMetrics().Density;
		}

		public static DisplayMetrics GetDisplayMetrics(this Activity activity)
		{
			var displayMetrics = new DisplayMetrics();
			var windowManager = activity?.WindowManager;
			var display = windowManager?.DefaultDisplay;
			if (display == null)
			{
				return displayMetrics;
			}

			display.GetMetrics(displayMetrics);

			return displayMetrics;
		}

		public static bool IsTablet(this Activity activity)
		{
			var metrics = activity.GetDisplayMetrics();

			// Example: 1080 by 1920 px at 440 dpi on both axes is about 2.45 by 4.36 inches, a
			// diagonal near 5.0 inches, which is under the 6.5 threshold.
			var widthInInches = metrics.WidthPixels / metrics.Xdpi;
			var heightInInches = metrics.HeightPixels / metrics.Ydpi;
			var diagonalInInches = Math.Sqrt(widthInInches * widthInInches + heightInInches * heightInInches);
			return diagonalInInches >= MinimumResolutionForTabletInInches;
		}
	}
}
