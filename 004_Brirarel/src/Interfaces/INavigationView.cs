/*
 * Navigation shell contract: go to panel items, the home or servers screen, or back when needed.
 * It shows or hides the panel and switches it between items and servers, shows progress and error
 * dialogs, refreshes the header with a server's address and name, and downloads a server's views
 * asynchronously.
 */
#region using

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brirarel.Models;
using Manager;

#endregion

namespace Brirarel.Interfaces
{
    public interface INavigationView
    {
        void NavigateTo(NavigationPanelItem navigationItem);

        void SetNavigationPanelVisibility(bool isVisible);

        void SetNavigationPanelState(NavigationPanelState panelState);

        void SetProgressDialogVisibility(bool visible);

        void ShowErrorDialog(string errorTitle, string description);

        void InitializeNavigationPanel(NavigationPanelState panelState, IEnumerable<Server> servers, Guid currentServerId);

        void NavigateToPreviousScreenIfNeed();

        void NavigateToHomeScreen(Guid serverId);

        void UpdateNavigationPanelHeader(string serverAddres, string serverName);

	    void NavigateToServersScreen();

        Task DownloadViewsFromServerAsync(Guid serverId);
    }
}
