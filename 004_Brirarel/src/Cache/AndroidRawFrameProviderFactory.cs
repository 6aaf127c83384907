/*
 * Each call builds a new ActiveCamera wired to the application's shared audio player keeper, log
 * and HTTP client, with ASCII as its text encoding.
 */
using System.Text;
using Common.Util;
using Core.Helpers.Util;
using Manager;

namespace Brirarel.Cache
{
    public class AndroidRawFrameProviderFactory : IRawFrameProviderFactory
    {
        public IRawFrameProvider CreateRawFrameProvider(int bufferSize = 0)
        {
            return new ActiveCamera(ApplicationManager.AudioPlayerKeeper, Encoding.ASCII, ApplicationManager.Log,
                Core.Helpers.SharedLogic.HttpClient);
        }
    }
}
