using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Widget;
using Brirarel.Controllers;
using Brirarel.Fragments;
using Brirarel.Network;
using Brirarel.Storage;
using Brirarel.Views.Multipicture;
using Manager;
using Standin;
using Xunit;
using Xunit.Abstractions;

namespace Brirarel.Tests
{
    public class GridHost : Android.Support.V7.App.AppCompatActivity { }
    public class MultipictureTests
    {
        readonly ITestOutputHelper _out;
        public MultipictureTests(ITestOutputHelper o) { _out = o; Phone.Start(); }

        static async Task<Server> SaveServer(Greed grid, params int[] channels)
        {
            var server = (Server)await new ServerConfigLoader(new AndroidHttpClient()).GetAsync(ServerStandin.Url, "admin", ServerStandin.Md5("admin123"));
            server.ServerName = "grid-" + Guid.NewGuid().ToString("N");
            var view = new UserView { Id = Guid.NewGuid(), Name = server.ServerName, GreedView = grid };
            for (int i = 0; i < channels.Length; i++) view.Dict.Add(i, server.ActiveChannels[channels[i]].Id);
            server.Views.Clear();
            server.Views.Add(view);
            new ServersRepository(false).Save(server);
            ApplicationManager.ConfigStorage.SaveLastShownGridId(view.Id);
            return server;
        }

        [Fact]
        public async Task Experiment()
        {
            var server = await SaveServer(Greed.Four, 0, 1);
            var main = Phone.Open<GridHost>();
            var container = new FrameLayout(main) { Id = 0x7f0affff };
            main.SetContentView(container);
            var f = new MultipictureFragment { Arguments = new Bundle() };
            f.Arguments.PutString(MultipictureFragment.ConnectedServerBundleKey, server.FindServ.ToString());
            main.SupportFragmentManager.BeginTransaction().Replace(container.Id, f).CommitNow();
            _out.WriteLine(ServerStandin.Url + " " + server.Address + " " + new ServersRepository(false).GetMultipleServersConfig().MainServer.IpAddress);
            Looper.RunFor(3000);
            _out.WriteLine(Driver.Screen());
            Looper.RunFor(1000);
            _out.WriteLine(Driver.Screen());
            _out.WriteLine(string.Join("\n", ServerStandin.Instance.Requests.Select(r => r.Path + "?" + r.Query)));
            foreach (var f2 in System.IO.Directory.GetFiles(Platform.DataDir, "*.log", System.IO.SearchOption.AllDirectories).Concat(System.IO.Directory.GetFiles(Platform.DataDir, "*.txt", System.IO.SearchOption.AllDirectories))) _out.WriteLine(f2 + "\n" + System.IO.File.ReadAllText(f2));
            Phone.CloseAll();
        }
    }
}
