/*
 * Event data holding the two user views of a swap, in the order given to the constructor.
 */
using System;
using Manager;

namespace Brirarel.Models
{
    public class ViewsSwappedEventArgs : EventArgs
    {
        public ViewsSwappedEventArgs(UserView firstGrid, UserView secondGrid)
        {
            FirstGrid = firstGrid;
            SecondGrid = secondGrid;
        }

        public UserView FirstGrid { get; set; }

        public UserView SecondGrid { get; set; }
    }
}
