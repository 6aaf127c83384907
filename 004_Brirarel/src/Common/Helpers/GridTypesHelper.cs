/*
 * Maps a Greed layout value to its cell capacity and to the rows and columns used to arrange its
 * cells. The two custom layouts are flagged separately. Rows times columns equals capacity for
 * Two, Four, Six, Eight and Fifteen, while the six- and eight-cell custom layouts report a
 * two-cell arrangement.
 */
using System.Collections.Generic;
using Manager;

namespace Common.Helpers
{
	public static class GridTypesHelper
	{
		public static bool IsCustomGrid(Greed grid)
		{
			return grid == Greed.EightCustom || grid == Greed.SixCustom;
		}

		public static int GetCapacityForGridType(Greed grid)
		{
			switch (grid)
			{
				case Greed.Eight:
					return 8;
				case Greed.EightCustom:
					return 8;
				case Greed.Six:
					return 6;
				case Greed.SixCustom:
					return 6;
				case Greed.Four:
					return 4;
				case Greed.Two:
					return 2;
				case Greed.Fifteen:
					return 15;
				case Greed.List:
					// List has no fixed size, so its capacity is int.MaxValue. Any unlisted value,
					// such as None or One, gets 1.
					return int.MaxValue;
				default:
					return 1;
			}
		}

		/// <summary>
		/// portOrient swaps the counts. Six gives 3 rows by 2 columns when true and 2 by 3 when
		/// false, and Four is 2 by 2 either way.
		/// </summary>
		public static int RowsCount(Greed grid, bool portOrient = true)
		{
			switch (grid)
			{
				case Greed.Two:
				case Greed.SixCustom:
				case Greed.EightCustom:
					return portOrient ? 2 : 1;
				case Greed.Four:
					return 2;
				case Greed.Six:
					return portOrient ? 3 : 2;
				case Greed.Eight:
					return portOrient ? 4 : 2;
				case Greed.Fifteen:
					return portOrient ? 5 : 3;
				default:
					return 1;
			}
		}
		
		public static int ColumnsCount(Greed grid, bool portOrient = true)
		{
			switch (grid)
			{
				case Greed.Two:
				case Greed.SixCustom:
				case Greed.EightCustom:
					return portOrient ? 1 : 2;
				case Greed.Four:
					return 2;
				case Greed.Six:
					return portOrient ? 2 : 3;
				case Greed.Eight:
					return portOrient ? 2 : 4;
				case Greed.Fifteen:
					return portOrient ? 3 : 5;
				default:
					return 1;
			}
		}

	}
}
