/*
 * Binds one grid card in a list and turns taps into GridClicked events that carry a GridAction and
 * a view. A tap on the card selects the grid. A long tap (when enabled) or a tap on the menu
 * button opens a popup whose items map back to actions through _actions. The three MenuItemEnabled
 * flags decide which items a popup shows, and they are read when the popup opens, so changes apply
 * to the next popup.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Brirarel.Models;
using PopupMenu = Android.Support.V7.Widget.PopupMenu;

namespace Brirarel.UIControls.ViewHolders
{
    public class GridViewHolder : RecyclerView.ViewHolder
    {
        public TextView GridTitle { get; set; }
        public TextView GridDescription { get; set; }
        public AppCompatImageView GridImage { get; set; }

        public AppCompatImageButton PopupMenuButton { get; set; }
        public CheckBox Checkbox { get; set; }
        public bool EditMenuItemEnabled { get; set; } = true;
        public bool ChooseMenuItemEnabled { get; set; } = true;
        public bool DeleteMenuItemEnabled { get; set; } = true;

        public event EventHandler<GridClickedEventArgs> GridClicked;

        /// <summary>
        /// Keys are the popup item ids added in ShowPopup. A new menu item needs a matching entry
        /// here, or the lookup in the click handler throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, GridAction> _actions = new Dictionary<int, GridAction>
        {
            {1, GridAction.SelectGrid},
            {2, GridAction.EditGrid},
            {3, GridAction.DeleteGrid}
        };

        public GridViewHolder(View itemView, bool isLongClickActionEnabled = true) : base(itemView)
        {
            GridTitle = itemView.FindViewById<TextView>(Resource.Id.grid_title);
            GridDescription = itemView.FindViewById<TextView>(Resource.Id.gridDescription);
            GridImage = itemView.FindViewById<AppCompatImageView>(Resource.Id.gridImage);
            PopupMenuButton = itemView.FindViewById<AppCompatImageButton>(Resource.Id.popupMenuBtn);
            var cardviewContent = itemView.FindViewById<LinearLayoutCompat>(Resource.Id.cardview_conatiner);
            Checkbox = itemView.FindViewById<CheckBox>(Resource.Id.selectedCheckbox);

            cardviewContent.Click += (object sender, EventArgs args) =>
            {
                // Card taps pass the whole item view, while popup actions pass the view the popup
                // was anchored to.
                RaiseGridAction(new GridClickedEventArgs(GridAction.SelectGrid, itemView));
            };

            if (isLongClickActionEnabled)
            {
                cardviewContent.LongClick += (sender, args) =>
                {
                    ShowPopup(cardviewContent);
                };
            }

            PopupMenuButton.Click += (sender, args) => ShowPopup(PopupMenuButton);
        }

        void ShowPopup(View v)
        {
            // Only Invisible stops the popup. This also blocks the long-tap popup, since both
            // paths come through here.
            if (PopupMenuButton.Visibility == ViewStates.Invisible)
                return;


            // A new menu and handler are made on each call. Item ids 1, 2 and 3 get orders 0, 1
            // and 2, so Choose, Edit and Delete keep that order when some are left out.
            var popup = new PopupMenu(new ContextThemeWrapper(v.Context, Resource.Style.PopupMenu), v,
                (int) GravityFlags.Right);
            var localization = Localization.CustomLocalization.Strings;

            if (ChooseMenuItemEnabled)
                popup.Menu.Add(0, 1, 0, localization.MenuChooseTitle);
            if (EditMenuItemEnabled)
                popup.Menu.Add(0, 2, 1, localization.MenuEditTitle);
            if (DeleteMenuItemEnabled)
                popup.Menu.Add(0, 3, 2, localization.MenuDeleteTitle);

            popup.MenuItemClick += (sender, args) =>
            {
                RaiseGridAction(new GridClickedEventArgs(_actions[args.Item.ItemId], v));
            };

            popup.Show();
        }

        private void RaiseGridAction(GridClickedEventArgs e)
        {
            GridClicked?.Invoke(this, e);
        }
    }
}
