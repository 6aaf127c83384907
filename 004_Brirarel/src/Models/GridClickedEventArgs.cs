using Android.Views;
using System;

namespace Brirarel.Models
{
	/// <summary>
	/// Action chosen on a grid entry and the view that raised it.
	/// </summary>
	public class GridClickedEventArgs : EventArgs
    {
        public GridAction Action { get; set; }

        public View View { get; set; }

        public GridClickedEventArgs(GridAction action, View view)
        {
            Action = action;
            View = view;
        }
    }
}
