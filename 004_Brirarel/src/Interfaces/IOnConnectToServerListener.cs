/*
 * Receives a request to connect to a server, with a flag for automatic connection.
 */
using Manager;

namespace Brirarel.Interfaces
{
	public interface IOnConnectToServerListener
	{
		void OnConnectToServer(Server server, bool autoConnect);
	}
}
