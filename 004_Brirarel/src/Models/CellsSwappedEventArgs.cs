/*
 * Holds the two cell indexes reported by a swap event.
 */
namespace Brirarel.Models
{
	public class CellsSwappedEventArgs
	{
		public int FirstCellIndex { get; set; }

		public int SecondCellIndex { get; set; }
	}
}
