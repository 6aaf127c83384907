/*
 * RecyclerView decoration giving even positions a right gap and odd positions a left gap, so
 * positions 0 and 1 side by side are twice the space apart.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace Brirarel.UIControls
{
	public class SpacesItemDecoration : RecyclerView.ItemDecoration
	{
		private readonly int _space;

		public SpacesItemDecoration(int space)
		{
			_space = space;
		}

		public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
		{
			if (parent.GetChildLayoutPosition(view) % 2 == 0)
			{
				outRect.Right = _space;
			}
			else
			{
				outRect.Left = _space;
			}
		}
	}
}
