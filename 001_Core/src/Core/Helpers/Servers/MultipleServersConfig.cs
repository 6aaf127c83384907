using System;
using System.Collections.Generic;
using System.Linq;
using Core.Helpers.Helpers;

namespace Core.Helpers.Servers
{
    /// <summary>
    /// The configuration of the main server together with the servers attached to it. The views
    /// belong to the main server; a channel is served by the attached server that lists it, or
    /// else by the main server.
    /// </summary>
    public class MultipleServersConfig
    {
        private readonly List<IServer> _servers;

        public MultipleServersConfig(IServer mainServer, List<IServer> servers)
        {
            MainServer = mainServer;
            _servers = servers ?? new List<IServer>();
        }

        public static MultipleServersConfig CreateEmptyConfig()
        {
            return new MultipleServersConfig(null, new List<IServer>());
        }

        public IServer MainServer { get; }

        public bool IsEmpty => MainServer == null;

        public IEnumerable<IServer> GetAllServersWithMain()
        {
            return IsEmpty ? _servers.ToList() : new[] { MainServer }.Concat(_servers).ToList();
        }

        public IEnumerable<IServer> GetServersWithoutMain()
        {
            return _servers.ToList();
        }

        /// <summary>
        /// Every channel once, the main server's first.
        /// </summary>
        public IEnumerable<ICamera> GetChannels()
        {
            return GetAllServersWithMain().SelectMany(s => s.Cameras ?? Enumerable.Empty<ICamera>())
                .GroupBy(c => c.CameraId).Select(g => g.First()).ToList();
        }

        public IServer GetServerForChannel(Guid channelId)
        {
            return _servers.FirstOrDefault(s => s.Cameras != null && s.Cameras.Any(c => c.CameraId == channelId)) ?? MainServer;
        }

        public IEnumerable<IView> GetViews()
        {
            return MainServer?.ViewsList ?? Enumerable.Empty<IView>();
        }

        public void SetViews(List<IView> views)
        {
            MainServer.ViewsList = views;
        }

        public void CreateDefaultViews(bool isPhone)
        {
            MainServer.CreateDefaultViews(isPhone);
        }
    }
}
