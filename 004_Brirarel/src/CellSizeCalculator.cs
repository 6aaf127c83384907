using Brirarel.Cache;
using Size = Core.Helpers.Helpers.Size;

namespace Brirarel
{
    /// <summary>
    /// Splits the grid width into the layout's columns (landscape when wider than high); cells
    /// keep a 4:3 picture ratio.
    /// </summary>
    public class CellSizeCalculator
    {
        private readonly ScrollableMultipictureLayout _layout;

        public CellSizeCalculator(ScrollableMultipictureLayout layout)
        {
            _layout = layout;
        }

        public Size Calculate(Size viewSize)
        {
            var columns = viewSize.Width > viewSize.Height ? _layout.ColumnsInLandscape : _layout.ColumnsInPortrait;
            var cellWidth = viewSize.Width / columns;
            return new Size(cellWidth, cellWidth * 3 / 4);
        }
    }
}
