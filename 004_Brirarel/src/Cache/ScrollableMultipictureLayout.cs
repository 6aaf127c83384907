namespace Brirarel.Cache
{
    /// <summary>
    /// Column counts of the scrollable grid; a tablet shows one column more in each orientation.
    /// </summary>
    public class ScrollableMultipictureLayout
    {
        public ScrollableMultipictureLayout(bool isTablet)
        {
            ColumnsInPortrait = isTablet ? 3 : 2;
            ColumnsInLandscape = isTablet ? 4 : 3;
        }

        public int ColumnsInPortrait { get; }

        public int ColumnsInLandscape { get; }
    }
}
