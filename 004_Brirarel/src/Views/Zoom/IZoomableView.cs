/*
 * A view that can be scaled between integer minimum and maximum scales and moved within a parent.
 * It reports its initial, current and parent sizes and its corner positions. It takes a new size,
 * a new position, and its initial parent and own sizes.
 */
using System.Drawing;

namespace Brirarel.Views.Zoom
{
	public interface IZoomableView
	{
		float Scale { get; set; }
		int MinScale { get; }
		int MaxScale { get; }

		float InitialWidth { get; }
	    float InitialHeight { get; }
		float ParentViewWidth { get; }
		float ParentViewHeight { get; }
	    int CurrentWidth { get; }
	    int CurrentHeight { get; }

		PointF InitialTopLeftCorner { get; }
		PointF InitialBottomRightCorner { get; }
		PointF TopLeftCorner { get; }
		PointF BottomRightCorner { get; }
	    PointF CurrentPosition { get; }

		bool ZoomEnabled { get; set; }

		void SetSize(float width, float height);
		void SetPosition(PointF position);
		void SetInitialParameters(float parentViewWidth, float parentViewHeight, float initialWidth, float initialHeight);
	}
}
