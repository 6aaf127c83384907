/*
 * Actions on a server entry: connect, edit, delete or disconnect.
 */
namespace Brirarel.Models
{
    public enum ServerAction
    {
        ConnectToServer, EditServer, DeleteServer, Disconnect
    }
}
