/*
 * An item in a sectioned list, giving its item type code and its Guid.
 */
using System;

namespace Brirarel.Interfaces
{
    public interface ISectionedRecyclerViewItem
    {
        int ItemType { get; }

        Guid Id { get; }
    }
}
