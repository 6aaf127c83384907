/*
 * Holds one option row of the node options dialog, its title and drawable; ToString returns the
 * title, which ArrayAdapter uses as the row text.
 */
namespace Brirarel.Views.ChannelsTree.AlertDialogs
{
    public class TreeNodeDialogItem
    {
        public string Title { get; set; }
        public int DrawableResId { get; set; }

        public override string ToString()
        {
            return Title;
        }
    }
}
