// Stand-in for the video server: command-line start.
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:8080 [--site path/to/site.json]
using System;
using System.Threading;

namespace Standin.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var url = "http://127.0.0.1:8080";
            string site = null;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--urls") url = args[++i].Split(';')[0];
                else if (args[i] == "--site") site = args[++i];
            }
            using var server = SiteServer.Start(url, site);
            Console.WriteLine($"Server stand-in listening on {server.BaseUrl}");
            using var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
            stop.Wait();
        }
    }
}
