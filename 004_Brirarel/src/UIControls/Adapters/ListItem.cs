/*
 * Plain data for one list row: display name, icon resource id, optional description, id, tag and
 * type. Each constructor sets a different subset, and fields it skips keep their defaults. Id
 * therefore stays Guid.Empty unless given, which SpinnerListAdapter shows as a red dot.
 */
using System;

namespace Brirarel.UIControls.Adapters
{
    /// <summary>
    /// Объект элемента списка
    /// </summary>
    public class ListItem
    {
        public Guid Id = Guid.Empty;

        public string Name;

        public int IconId;

        public int Tag;

        public string Description;

        public ListItemType Type;

        public ListItem(string name, string description, int iconId)
        {
            Name = name;
            IconId = iconId;
            Description = description;
        }

        public ListItem(string name, int iconId, Guid id)
        {
            Name = name;
            IconId = iconId;
            Id = id;
        }

        public ListItem(string name, int iconId, ListItemType type)
        {
            Type = type;
            Name = name;
            IconId = iconId;
        }

        public ListItem(string name, int iconId, Guid id, ListItemType type)
        {
            Type = type;
            Name = name;
            IconId = iconId;
            Id = id;
        }
    }
}
