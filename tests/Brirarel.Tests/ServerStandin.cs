using System;
using System.Security.Cryptography;
using System.Text;
using Standin.Server;

namespace Brirarel.Tests
{
    /// <summary>The server stand-in on a free port of 127.0.0.1, one for the whole test run.</summary>
    public static class ServerStandin
    {
        static readonly Lazy<SiteServer> Server = new Lazy<SiteServer>(() => SiteServer.Start("http://127.0.0.1:0"));

        public static string Url => Server.Value.BaseUrl;

        public static SiteServer Instance => Server.Value;

        public static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s)));
    }
}
