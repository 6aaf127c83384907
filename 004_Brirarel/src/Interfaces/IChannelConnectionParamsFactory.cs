/*
 * Builds the connection parameters for the camera at a given position.
 */
using Common.Helpers;

namespace Brirarel.Interfaces
{
    public interface IChannelConnectionParamsFactory
    {
        ChannelConnectionParams GetConnectionParams(int cameraPosition);
    }
}
