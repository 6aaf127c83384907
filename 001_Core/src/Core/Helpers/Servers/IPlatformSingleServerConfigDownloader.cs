/*
 * Asynchronously downloads one server's description from its URL, user name and password hash.
 */
using System.Threading.Tasks;
using Core.Helpers.Helpers;

namespace Core.Helpers.Servers
{
    public interface IPlatformSingleServerConfigDownloader
    {
        Task<IServer> GetAsync(string serverUrl, string userName, string passwordHash);
    }
}
