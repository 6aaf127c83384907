/*
 * Small colour helpers: read a colour resource, rebuild a Color from a packed ARGB int, and tint
 * drawables with an SrcIn colour filter, which keeps the drawable's alpha and replaces its colour.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Views;

namespace Brirarel.Views
{
	public static class AndroidColorUtils
	{
		public static Color GetColorFromResources(Context context, int colorId)
		{
			return new Color(ContextCompat.GetColor(context, colorId));
		}

		public static Color CreateColorFromComponets(int color)
		{
			// Splits the packed int into its channels and rebuilds it, so 0x80FF0000 gives alpha
			// 128, red 255, green 0 and blue 0.
			return Color.Argb(Color.GetAlphaComponent(color), Color.GetRedComponent(color),
				Color.GetGreenComponent(color), Color.GetBlueComponent(color));
		}

		public static void FillDrawableWithColor(Drawable drawable, Color color)
		{
			// A null drawable is ignored.
			drawable?.SetColorFilter(color, PorterDuff.Mode.SrcIn);
		}

		public static void FillDrawableWithColor(Drawable drawable, int color)
		{
			FillDrawableWithColor(drawable, new Color(color));
		}

		/// <summary>
		/// A mutated copy of the drawable, tinted with the accent colour, so other users of the
		/// resource keep their colours.
		/// </summary>
		public static Drawable TintDrawable(View view, int drawableId)
		{
			var drawable = ContextCompat.GetDrawable(view.Context, drawableId).Mutate();
			FillDrawableWithColor(drawable, GetColorFromResources(view.Context, Resource.Color.colorAccent));
			return drawable;
		}
	}
}
