using Android.Views;
using System;
using Manager;

namespace Brirarel.Models
{
	/// <summary>
	/// Action chosen on a grid entry and the view that raised it, or the grid type picked.
	/// </summary>
	public class GridClickedEventArgs : EventArgs
    {
        public GridAction Action { get; set; }

        public View View { get; set; }

        public Greed GridType { get; set; }

        public GridClickedEventArgs()
        {
        }

        public GridClickedEventArgs(GridAction action, View view)
        {
            Action = action;
            View = view;
        }
    }
}
