/*
 * Creates raw frame providers with an optional buffer size that defaults to zero.
 */
using Common.Util;

namespace Core.Helpers.Util
{
    public interface IRawFrameProviderFactory
    {
        IRawFrameProvider CreateRawFrameProvider(int bufferSize = 0);
    }
}
