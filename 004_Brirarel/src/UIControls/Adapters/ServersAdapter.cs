/*
 * Lists servers in a RecyclerView with their name, their address or a demo-access label, their
 * connection state and an autoconnect marker. The connected and autoconnecting rows are found by
 * comparing each server's FindServ with ConnectedServerId and AutoconnectingServerId, so the owner
 * has to refresh the adapter after changing those ids. Row actions are re-raised together with the
 * row's item view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Core.Helpers;
using Brirarel.Models;
using Brirarel.UIControls.ViewHolders;
using Manager;

namespace Brirarel.UIControls.Adapters
{
    public class ServersAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// This text marks the autoconnecting server's row, and every other row gets an empty
        /// string.
        /// </summary>
        private readonly string _autoconnectIndicator = "A";

        public List<Server> Servers { get; set; }

        public event EventHandler<ServerClickedEventArgs> ServerClicked;
        public event EventHandler<AutoconnectStateChangedEventArgs> AutoconnectStateChanged;

        /// <summary>
        ///   Id подключаемого в данный момент сервера
        /// </summary>
        public Guid AutoconnectingServerId { get; set; } = Guid.Empty;

        /// <summary>
        ///   Подключённый в данный момент сервер
        /// </summary>
        public Guid ConnectedServerId { get; set; } = Guid.Empty;

        public ServersAdapter(List<Server> servers)
        {
            Servers = servers;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is ServerViewHolder viewHolder))
            {
                return;
            }

            var server = Servers.ElementAt(position);

            // A null or empty name falls back to the localized default server name.
            var serverName = string.IsNullOrEmpty(server.ServerName)
                ? Localization.CustomLocalization.Strings.ServerDefaultName
                : server.ServerName;

            viewHolder.ServerTitle.Text = serverName;
            // With the default empty Guid, a server whose FindServ is also empty counts as
            // connected.
            viewHolder.IsConnectedToServer = server.FindServ == ConnectedServerId;

            // Either demo flag turns off editing for the row.
            var isDemoServer = server.IsDemo || server.IsVestaDemo;
            viewHolder.EdittingAvailable = !isDemoServer;

            // The address is parsed on every bind, including for demo-access servers, whose IP is
            // not shown.
            var serverAddressParams = new ServerAddressParams(server.Address);
            var serverDescription = server.IsForDemoAccess()
                ? Localization.CustomLocalization.Strings.DemoAccess
                : serverAddressParams.Ip;
            viewHolder.ServerDescription.Text = serverDescription;
            
            viewHolder.AutoconnectIndicator.Text = server.FindServ == AutoconnectingServerId
                ? _autoconnectIndicator
                : string.Empty;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_server, parent, false);
            var viewHolder = new ServerViewHolder(itemView);
            viewHolder.ServerAction += (sender, args) =>
            {
                // The item view is passed on in the event arguments, and the adapter itself
                // becomes the sender.
                RaiseServerClicked(itemView, args.Action);
            };
            viewHolder.AutoconnectStateChanged += (sender, args) =>
            {
                // Here the item view is the sender, unlike ServerClicked, whose sender is the
                // adapter.
                RaiseAutoconnectStateChanged(itemView, args);
            };
            return viewHolder;
        }

        public override int ItemCount => Servers.Count;

        /// <summary>
        /// Subclasses can override this to change how server actions are published.
        /// </summary>
        protected virtual void RaiseServerClicked(View v, ServerAction action)
        {
            ServerClicked?.Invoke(this, new ServerClickedEventArgs(action, v));
        }

        private void RaiseAutoconnectStateChanged(View v, AutoconnectStateChangedEventArgs args)
        {
            AutoconnectStateChanged?.Invoke(v, args);
        }
    }
}
