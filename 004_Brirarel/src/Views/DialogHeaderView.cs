/*
 * Builds a horizontal header row made of a gray-tinted icon followed by a gray title. Its sizes
 * are constants in density-independent units, converted to pixels with the display density read
 * from the given window manager.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using Object = Java.Lang.Object;

namespace Brirarel.Views
{
	public class DialogHeaderView : LinearLayout
	{
		private const int IconSize = 32;
		private const int IconLeftMargin = 24;
		private const int TextSize = 18;
		private const int Margin = 8;
		private const int MaxLinesInTitle = 15;

		public DialogHeaderView(Context context, IWindowManager windowManager) : base(context)
		{
			Initialize(context, windowManager);
		}

		public ImageView Icon { get; private set; }

		public TextView Title { get; private set; }

		private void Initialize(Context context, IWindowManager windowManager)
		{
			Orientation = Orientation.Horizontal;

			var displayMetrics = new DisplayMetrics();
			windowManager.DefaultDisplay.GetMetrics(displayMetrics);
			var density = displayMetrics.Density;

			// Pixel sizes are density times the constant, truncated; at density 2.0 the icon is 64
			// px, its left margin 48 px and the other margins 16 px.
			var iconSize = (int) (IconSize * density);
            var iconLeftMargin = (int)(IconLeftMargin * density);
            var margin = (int) (Margin * density);
            
			var iconParams = new LinearLayout.LayoutParams(iconSize, iconSize)
			{
				Gravity = GravityFlags.Center
			};
            iconParams.SetMargins(iconLeftMargin, margin, margin, margin);

			Icon = new ImageView(context)
			{
				LayoutParameters = iconParams
			};
			Icon.SetColorFilter(Color.Gray);
			AddView(Icon);

			var titleParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			// The title gets no left margin, because the icon's right margin already separates
			// them.
			titleParams.SetMargins(0, margin, margin, margin);
			titleParams.Gravity = GravityFlags.CenterVertical;

			Title = new TextView(context) 
			{ 
				LayoutParameters = titleParams 
			};
            // Titles longer than 15 lines are cut at the end with an ellipsis.
            Title.SetMaxLines(MaxLinesInTitle);
			// Scaled-pixel units follow the user's font size setting, so this value is not
			// multiplied by density.
			Title.SetTextSize(ComplexUnitType.Sp, TextSize);
			Title.Ellipsize = TextUtils.TruncateAt.End;
			Title.SetTextColor(Color.Gray);
            
			AddView(Title);
		}
    }
}
