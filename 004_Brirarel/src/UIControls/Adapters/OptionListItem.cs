/*
 * List row that also carries an Action for the option's click. Name, icon and type come from the
 * base constructor.
 */
using System;

namespace Brirarel.UIControls.Adapters
{
    public class OptionListItem : ListItem
    {
        public readonly Action Click;

        public OptionListItem(string name, int iconId, ListItemType type, Action click)
            : base(name, iconId, type)
        {
            Type = type;
            Name = name;
            IconId = iconId;
            Click = click;
        }
    }
}
