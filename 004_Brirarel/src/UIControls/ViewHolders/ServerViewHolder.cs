/*
 * Binds one server card and turns taps and popup choices into ServerAction and
 * AutoconnectStateChanged events. A card tap always asks to connect. A long tap or the menu button
 * opens a popup built from IsConnectedToServer, EdittingAvailable and the autoconnect indicator's
 * text, all read when the popup opens. Choosing the autoconnect item reports the requested new
 * state, and every other item maps to a ServerAction through _actions.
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
	public class ServerViewHolder : RecyclerView.ViewHolder
	{
		private const int ConnectToServerPopupMenuItemId = 0;
		private const int EditServerPopupMenuItemId = 1;
		private const int DeleteServerPopupMenuItemId = 2;
		private const int AutoConnectToServerPopupMenuItemId = 3;
		private const int DisconnectPopupMenuItemId = 4;

		public TextView ServerTitle { get; set; }
		public TextView ServerDescription { get; set; }

		public AppCompatImageButton PopupMenuButton { get; set; }
		public TextView AutoconnectIndicator { get; set; }

		public bool IsConnectedToServer { get; set; } = true;
		public bool EdittingAvailable { get; set; } = true;

		public event EventHandler<ServerClickedEventArgs> ServerAction;
		public event EventHandler<AutoconnectStateChangedEventArgs> AutoconnectStateChanged;

		private readonly string _autoconnectIndicator = "A";
		/// <summary>
		/// Holds every menu id except AutoConnectToServerPopupMenuItemId, which the click handler
		/// catches before the lookup.
		/// </summary>
		private readonly Dictionary<int, ServerAction> _actions = new Dictionary<int, ServerAction>
		{
			{ConnectToServerPopupMenuItemId, Models.ServerAction.ConnectToServer},
			{EditServerPopupMenuItemId, Models.ServerAction.EditServer},
			{DeleteServerPopupMenuItemId, Models.ServerAction.DeleteServer},
			{DisconnectPopupMenuItemId, Models.ServerAction.Disconnect}
		};

		public ServerViewHolder(View itemView) : base(itemView)
		{
			ServerTitle = itemView.FindViewById<TextView>(Resource.Id.serverTitle);
			ServerDescription = itemView.FindViewById<TextView>(Resource.Id.serverDescription);
			AutoconnectIndicator = itemView.FindViewById<TextView>(Resource.Id.app_bar_title);

			PopupMenuButton = itemView.FindViewById<AppCompatImageButton>(Resource.Id.popupMenuBtn);
			var cardviewContent = itemView.FindViewById<LinearLayoutCompat>(Resource.Id.cardview_conatiner);
			cardviewContent.Click += (object sender, EventArgs args) =>
				RaiseServerAction(new ServerClickedEventArgs(Models.ServerAction.ConnectToServer, itemView));
			cardviewContent.LongClick += (object sender, View.LongClickEventArgs args) => ShowPopup(cardviewContent);
			PopupMenuButton.Click += (object sender, EventArgs args) => ShowPopup(PopupMenuButton);
		}

		void ShowPopup(View v)
		{
			PopupMenu popup = new PopupMenu(new ContextThemeWrapper(v.Context, Resource.Style.PopupMenu), v,
				(int) GravityFlags.Right);

			var localization = Localization.CustomLocalization.Strings;
			// Connected servers get Disconnect (id 4) in this slot and others get Connect (id 0).
			// With both flags at their default of true, the popup shows Disconnect and
			// Autoconnect, and Delete is added but hidden.
			var connectionMenuItemId = IsConnectedToServer ? DisconnectPopupMenuItemId : ConnectToServerPopupMenuItemId;
			var connectionMenuText =
				IsConnectedToServer ? localization.MenuDisconnectTitle : localization.MenuConnectTitle;
			popup.Menu.Add(0, connectionMenuItemId, 0, connectionMenuText);
			popup.Menu.Add(0, AutoConnectToServerPopupMenuItemId, 3, localization.MenuAutoconnectTitle);
			popup.Menu.FindItem(AutoConnectToServerPopupMenuItemId)?.SetCheckable(true);
			popup.Menu.FindItem(AutoConnectToServerPopupMenuItemId)
				?.SetChecked(AutoconnectIndicator.Text.Equals(_autoconnectIndicator));

			// Order values 0 to 3 fix the on-screen order as connection, edit, delete,
			// autoconnect, whatever order the items are added in.
			popup.Menu.Add(0, DeleteServerPopupMenuItemId, 2, localization.MenuDeleteTitle);
			popup.Menu.FindItem(DeleteServerPopupMenuItemId)?.SetVisible(!IsConnectedToServer);
			// Edit exists only for disconnected servers, and even then it is hidden when
			// EdittingAvailable is false.
			if (!IsConnectedToServer)
			{
				popup.Menu.Add(0, EditServerPopupMenuItemId, 1, localization.MenuEditTitle);
				popup.Menu.FindItem(EditServerPopupMenuItemId)?.SetVisible(EdittingAvailable);
			}

			popup.MenuItemClick += (sender, args) =>
			{
				if (args.Item.ItemId == AutoConnectToServerPopupMenuItemId)
				{
					// Sends the opposite of the checked state set when the popup opened. With
					// indicator "A" the item is checked, so the event carries false.
					RaiseAutoconnectStateChanged(new AutoconnectStateChangedEventArgs(!args.Item.IsChecked));
				}
				else
				{
					RaiseServerAction(new ServerClickedEventArgs(_actions[args.Item.ItemId], v));
				}
			};

			popup.Show();
		}

		private void RaiseAutoconnectStateChanged(AutoconnectStateChangedEventArgs args)
		{
			AutoconnectStateChanged?.Invoke(this, args);
		}

		private void RaiseServerAction(ServerClickedEventArgs args)
		{
			ServerAction?.Invoke(this, args);
		}
	}
}
