using System.Linq;
using System.Threading.Tasks;
using Brirarel.Network;
using Core.Helpers.Servers;
using Manager;
using Xunit;

namespace Brirarel.Tests
{
    public class ConfigurationTests
    {
        public ConfigurationTests() => Phone.Start();

        [Fact]
        public async Task LoaderReadsTheServersConfigurationWithItsCamerasAndRights()
        {
            var loader = new ServerConfigLoader(new AndroidHttpClient());

            var server = (Server)await loader.GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("admin123"));

            Assert.Equal(new[] { "Entrance", "Parking", "Lobby" }, server.ActiveChannels.Select(c => c.Name));
            Assert.True(server.ActiveChannels.First().IsPtzOn);
            Assert.True(server.ActiveChannels.First().AllowedArchive);
        }

        [Fact]
        public async Task WrongPasswordGivesTheAuthenticationError()
        {
            var loader = new ServerConfigLoader(new AndroidHttpClient());

            var error = await Assert.ThrowsAsync<ConfigLoadingException>(() => loader.GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("wrong")));

            Assert.Equal(ServerConnectionState.IncorrectLoginOrPassword, error.ServerConnectionState);
        }
    }
}
