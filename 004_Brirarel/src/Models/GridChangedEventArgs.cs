/*
 * Event data carrying the id of the grid that changed.
 */
using System;

namespace Brirarel.Models
{
	public class GridChangedEventArgs
	{
		public Guid GridId { get; set; }

		public GridChangedEventArgs(Guid gridId)
		{
			GridId = gridId;
		}
	}
}
