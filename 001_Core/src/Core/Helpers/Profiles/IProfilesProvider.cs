/*
 * Asynchronously fetches the profiles available through the given server connection parameters.
 */
using Common.Helpers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Helpers.Profiles
{
    public interface IProfilesProvider
    {
        Task<IEnumerable<Profile>> GetProfilesAsync(ServerConnectionParams connectionParams);
    }
}
