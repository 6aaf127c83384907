/*
 * Event data carrying the integer id of the selected preference list item.
 */
using System;

namespace Brirarel.Models
{
	public class PreferenceListItemSelectedEventArgs : EventArgs
	{
		public int Id { get; set; }

		public PreferenceListItemSelectedEventArgs(int id)
		{
			Id = id;
		}
	}
}
