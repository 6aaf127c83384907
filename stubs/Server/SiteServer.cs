// Stand-in for the video server: the HTTP endpoints the app calls, answered from site.json.
// Start in-process with SiteServer.Start(url, sitePath) (port 0 picks a free port); dispose to stop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Standin.Server
{
    /// <summary>One request the stand-in saw (the /standin/ endpoints are not logged).</summary>
    public class RequestRecord
    {
        public DateTime TimeUtc { get; set; }
        public string Path { get; set; }
        /// <summary>Decoded query string without '?'.</summary>
        public string Query { get; set; }
        /// <summary>Query parameters, keys lower-cased.</summary>
        public Dictionary<string, string> Params { get; set; }
        public string User { get; set; }
        public int Status { get; set; }
    }

    public class PushSubscription
    {
        public string User { get; set; }
        public string Token { get; set; }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string Os { get; set; }
        public string UserType { get; set; }
        public DateTime SinceUtc { get; set; }
    }

    /// <summary>PTZ state of a channel; moves and zooms in progress are integrated when read.</summary>
    public class PtzState
    {
        public double Pan { get; set; }
        public double Tilt { get; set; }
        public double Zoom { get; set; } = 1;
        public double Focus { get; set; } = 50;
        public bool AutoFocus { get; set; } = true;
        public string LastCommand { get; set; }
        public int Commands { get; set; }
        public List<PtzPreset> Presets { get; set; } = new List<PtzPreset>();
        public double PanSpeed { get; set; }
        public double TiltSpeed { get; set; }
        public double ZoomSpeed { get; set; }
        public double FocusSpeed { get; set; }
        internal DateTime Updated = DateTime.UtcNow;
        internal DateTime ZoomUntil, FocusUntil;

        /// <summary>Continuous speeds run -100..100: pan/tilt in 0.5 degree/s, zoom in 0.05x/s, focus in 0.2/s per unit.</summary>
        internal void Advance(DateTime now)
        {
            double Span(DateTime until) => Math.Max(0, ((until < now ? until : now) - Updated).TotalSeconds);
            var dt = Math.Max(0, (now - Updated).TotalSeconds);
            Pan = WrapPan(Pan + PanSpeed * 0.5 * dt);
            Tilt = Math.Clamp(Tilt + TiltSpeed * 0.5 * dt, -90, 90);
            Zoom = Math.Clamp(Zoom + ZoomSpeed * 0.05 * Span(ZoomUntil), 1, 20);
            Focus = Math.Clamp(Focus + FocusSpeed * 0.2 * Span(FocusUntil), 0, 100);
            if (now >= ZoomUntil) ZoomSpeed = 0;
            if (now >= FocusUntil) FocusSpeed = 0;
            Updated = now;
        }

        internal static double WrapPan(double pan) => ((pan + 180) % 360 + 360) % 360 - 180;
    }

    /// <summary>Leaves console signals to the hosting process (Program.cs or the test runner).</summary>
    sealed class QuietLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }

    public sealed class SiteServer : IDisposable
    {
        const string AuthRequired = "Authentication required";
        const string WrongCredentials = "Incorrect login and/or password";
        const string UnknownRequest = "Unknown request";
        const string AccessDenied = "Access denied";
        static readonly XNamespace Ns = "urn:example:replacement-server";

        readonly WebApplication _app;
        readonly CancellationTokenSource _stopping = new CancellationTokenSource();
        readonly string _sitePath;
        readonly object _lock = new object();
        readonly List<RequestRecord> _requests = new List<RequestRecord>();
        readonly List<PushSubscription> _subscriptions = new List<PushSubscription>();
        readonly Dictionary<Guid, PtzState> _ptz = new Dictionary<Guid, PtzState>();
        Site _site;
        DateTime _siteStamp;

        /// <summary>Base address the server listens on, e.g. http://127.0.0.1:41234 (no trailing slash).</summary>
        public string BaseUrl { get; private set; }

        /// <summary>Starts listening on <paramref name="url"/> (port 0: a free port) with the site file at <paramref name="sitePath"/> (null: site.json beside the assembly).</summary>
        public static SiteServer Start(string url, string sitePath = null)
        {
            var server = new SiteServer(url, sitePath);
            server._app.StartAsync().GetAwaiter().GetResult();
            var addresses = server._app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>();
            server.BaseUrl = (addresses?.Addresses.FirstOrDefault() ?? url).TrimEnd('/');
            return server;
        }

        SiteServer(string url, string sitePath)
        {
            _sitePath = Path.GetFullPath(sitePath ?? Path.Combine(AppContext.BaseDirectory, "site.json"));
            CurrentSite();   // fail early on a bad file
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(3));
            builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();   // no Ctrl+C/SIGTERM capture inside a test process
            _app = builder.Build();
            _app.Use(LogRequest);
            _app.MapGet("/api/v1/connection", Cloud);
            _app.MapGet("/configex", Configex);
            _app.MapGet("/command", Command);
            _app.MapGet("/video", ctx => Stream(ctx, "video"));
            _app.MapGet("/mobile", ctx => Stream(ctx, "mobile"));
            _app.MapGet("/archivefragments", ArchiveFragments);
            _app.MapGet("/ptz", Ptz);
            _app.MapGet("/mobilepush", MobilePush);
            _app.MapGet("/standin/requests", ctx => ctx.Response.WriteAsJsonAsync(Requests));
            _app.MapGet("/standin/subscriptions", ctx => ctx.Response.WriteAsJsonAsync(Subscriptions));
            _app.MapGet("/standin/ptz", ctx => ctx.Response.WriteAsJsonAsync(GetPtzState(Guid.TryParse(Q(ctx, "channelid"), out var g) ? g : Guid.Empty)));
            _app.MapFallback(ctx => Text(ctx, 404, UnknownRequest));
        }

        public void Dispose()
        {
            _stopping.Cancel();
            _app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)_app).Dispose();
        }

        // ---- what tests read -------------------------------------------------------------

        public IReadOnlyList<RequestRecord> Requests { get { lock (_lock) return _requests.ToList(); } }
        public void ClearRequests() { lock (_lock) _requests.Clear(); }
        public IReadOnlyList<PushSubscription> Subscriptions { get { lock (_lock) return _subscriptions.ToList(); } }

        public PtzState GetPtzState(Guid channel)
        {
            lock (_lock)
            {
                var state = PtzStateFor(channel, CurrentSite());
                state?.Advance(DateTime.UtcNow);
                return state;
            }
        }

        /// <summary>The site data; reloaded when the file changes.</summary>
        public Site CurrentSite()
        {
            lock (_lock)
            {
                var stamp = File.GetLastWriteTimeUtc(_sitePath);
                if (_site == null || stamp != _siteStamp)
                {
                    try
                    {
                        _site = Site.Load(_sitePath);
                        _siteStamp = stamp;
                    }
                    catch (Exception) when (_site != null) { }   // a half-written file: keep the last good data
                }
                return _site;
            }
        }

        // ---- common helpers ------------------------------------------------------------

        async Task LogRequest(HttpContext ctx, Func<Task> next)
        {
            RequestRecord record = null;
            if (!ctx.Request.Path.StartsWithSegments("/standin"))
            {
                record = new RequestRecord
                {
                    TimeUtc = DateTime.UtcNow,
                    Path = ctx.Request.Path.Value,
                    Query = WebUtility.UrlDecode(ctx.Request.QueryString.Value?.TrimStart('?') ?? ""),
                    Params = ctx.Request.Query.ToDictionary(p => p.Key.ToLowerInvariant(), p => Clean(p.Value.ToString())),
                };
                ctx.Items[typeof(RequestRecord)] = record;
                lock (_lock) _requests.Add(record);
            }
            await next();
            if (record != null) record.Status = ctx.Response.StatusCode;
        }

        /// <summary>Query value by case-insensitive name, trimmed and without quotes; null when absent.</summary>
        static string Q(HttpContext ctx, string name)
        {
            return ctx.Request.Query.TryGetValue(name, out var v) ? Clean(v.ToString()) : null;
        }

        static string Clean(string value) => value?.Replace("\"", "").Trim();

        static int QInt(HttpContext ctx, string name, int fallback)
        {
            return int.TryParse(Q(ctx, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) && v > 0 ? v : fallback;
        }

        static Task Text(HttpContext ctx, int status, string text, string contentType = "text/plain; charset=utf-8")
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            return ctx.Response.WriteAsync(text);
        }

        static string BaseOf(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}";

        /// <summary>
        /// The user of a request: login/password from the query, else an Authorization: Basic header.
        /// The password may be the upper-case MD5 hex the app sends, or the plain text.
        /// Error answers: no credentials at all -> 200 "Authentication required" (the app then retries
        /// with login/password in the query); unknown user or wrong password -> 401 "Incorrect login
        /// and/or password"; blocked user -> 403 "User blocked".
        /// </summary>
        async Task<User> Authenticate(HttpContext ctx, Site site)
        {
            var (login, password) = Credentials(ctx);
            if (login == null)
            {
                await Text(ctx, 200, AuthRequired);
                return null;
            }
            var activeDirectory = string.Equals(Q(ctx, "usertype"), "ActiveDirectory", StringComparison.OrdinalIgnoreCase);
            var user = site.Users.FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase)
                                                      && (Q(ctx, "usertype") == null || u.ActiveDirectory == activeDirectory));
            if (user == null || !PasswordMatches(user.Password ?? "", password))
            {
                await Text(ctx, 401, WrongCredentials);
                return null;
            }
            if (user.Blocked)
            {
                await Text(ctx, 403, "User blocked");
                return null;
            }
            if (ctx.Items[typeof(RequestRecord)] is RequestRecord r) r.User = user.Login;
            return user;
        }

        /// <summary>login/password from the query, else from an Authorization: Basic header; (null, null) when neither.</summary>
        static (string Login, string Password) Credentials(HttpContext ctx)
        {
            if (ctx.Request.Query.ContainsKey("login"))
                return (Q(ctx, "login"), Q(ctx, "password") ?? "");
            var auth = ctx.Request.Headers.Authorization.ToString();
            if (auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
                    var colon = pair.IndexOf(':');
                    return colon < 0 ? (pair, "") : (pair.Substring(0, colon), pair.Substring(colon + 1));
                }
                catch (FormatException) { }
            }
            return (null, null);
        }

        static bool PasswordMatches(string plain, string given)
        {
            if (plain.Length == 0) return given.Length == 0;
            return given == plain || string.Equals(given, SiteTime.Md5Upper(plain), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Channels the user sees: enabled ones with a right entry.</summary>
        static IEnumerable<(Channel Channel, Right Right)> Visible(Site site, User user)
        {
            foreach (var c in site.Channels)
            {
                var right = user.RightFor(c.Id);
                if (right != null && !c.Disabled) yield return (c, right);
            }
        }

        // ---- R1: cloud sign-in ------------------------------------------------------------

        async Task Cloud(HttpContext ctx)
        {
            var site = CurrentSite();
            var (login, password) = Credentials(ctx);
            var user = login == null ? null : site.Users.FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase)
                                                                             && PasswordMatches(u.Password ?? "", password) && !u.Blocked);
            if (user == null)
            {
                ctx.Response.Headers.WWWAuthenticate = "Basic realm=\"cloud\"";
                await Text(ctx, 401, WrongCredentials);
                return;
            }
            var url = string.IsNullOrEmpty(site.Server.CloudServerUrl) ? BaseOf(ctx) : site.Server.CloudServerUrl;
            ctx.Response.ContentType = "application/json";
            await ctx.Response.WriteAsync(JsonSerializer.Serialize(new Dictionary<string, string> { ["serverUrl"] = url }));
        }

        // ---- R2: configex --------------------------------------------------------------

        async Task Configex(HttpContext ctx)
        {
            var site = CurrentSite();
            var user = await Authenticate(ctx, site);
            if (user == null) return;
            if (!site.Server.Configured)
            {
                await Text(ctx, 200, "Server is not configured");
                return;
            }
            await Text(ctx, 200, BuildConfigex(site, user, BaseOf(ctx)), "application/xml; charset=utf-8");
        }

        static string B(bool value) => value ? "true" : "false";

        /// <summary>The configuration document for one user: only the channels it has rights to, its group flags.</summary>
        public static string BuildConfigex(Site site, User user, string baseUrl)
        {
            var server = site.Server;
            var visible = Visible(site, user).ToList();
            var serverId = server.Id.ToString();

            var servers = new XElement(Ns + "Servers",
                new XElement(Ns + "ServerInfo", new XAttribute("Id", serverId), new XAttribute("Name", server.Name),
                    new XAttribute("Url", baseUrl), new XAttribute("ConnectionUrl", baseUrl)));
            foreach (var attached in site.AttachedServers.Where(a => a.Id != server.Id))
                servers.Add(new XElement(Ns + "ServerInfo", new XAttribute("Id", attached.Id.ToString()),
                    new XAttribute("Name", attached.Name ?? ""), new XAttribute("Url", attached.Url ?? ""),
                    new XAttribute("ConnectionUrl", attached.Url ?? "")));

            var channels = new XElement(Ns + "Channels");
            foreach (var (c, right) in visible)
            {
                var element = new XElement(Ns + "ChannelInfo",
                    new XAttribute("Id", c.Id.ToString()), new XAttribute("Name", c.Name ?? ""),
                    new XAttribute("AttachedToServer", (c.Server ?? server.Id).ToString()),
                    new XAttribute("IsDisabled", "false"),
                    new XAttribute("IsSoundOn", B(c.Sound && right.Sound && user.CanReceiveSound)),
                    new XAttribute("AllowedRealtime", B(right.Realtime)),
                    new XAttribute("IsArchivingEnabled", B(c.Archiving)),
                    new XAttribute("AllowedArchive", B(right.Archive && c.Archiving)),
                    new XAttribute("IsPtzOn", B(c.Ptz != null && right.Ptz && user.CanPtz)),
                    new XElement(Ns + "Streams",
                        new XElement(Ns + "StreamInfo", new XAttribute("StreamType", "Video"),
                            new XAttribute("StreamFormat", c.MainFormat ?? "H264"), new XAttribute("RotationMode", c.Rotation ?? "None")),
                        new XElement(Ns + "StreamInfo", new XAttribute("StreamType", "AlternativeVideo"),
                            new XAttribute("StreamFormat", c.AltFormat ?? "MJPEG"), new XAttribute("RotationMode", c.Rotation ?? "None"))));
                if (c.UserScenarios.HasValue && user.CanRunUserScenarios)
                    element.Add(new XElement(Ns + "UserScenarios", c.UserScenarios.Value.GetRawText()));
                channels.Add(element);
            }

            var group = new XElement(Ns + "UserGroup",
                new XElement(Ns + "CanPTZ", B(user.CanPtz)),
                new XElement(Ns + "CanReceiveSound", B(user.CanReceiveSound)),
                new XElement(Ns + "CanGetTranscodedVideoFromMobileServer", B(user.CanGetTranscodedVideo)),
                new XElement(Ns + "CanReceiveMobilePush", B(user.CanReceiveMobilePush)),
                new XElement(Ns + "CanRunUserScenarios", B(user.CanRunUserScenarios)));

            var ids = new HashSet<Guid>(visible.Select(v => v.Channel.Id));
            var root = new XElement(Ns + "RootSecurityObject", new XAttribute("Name", site.SecurityTree?.Name ?? "Root"),
                new XAttribute("Id", (site.SecurityTree?.Id ?? Guid.Empty).ToString()));
            FillSecObject(root, site.SecurityTree ?? new SecObject { Channels = ids.ToList() }, ids);

            var mobile = new XElement(Ns + "MobileServerInfo", new XAttribute("IsEnabled", B(server.MobileEnabled)),
                new XAttribute("IsMobilePushEnabled", B(server.MobilePushEnabled)),
                new XElement(Ns + "MobileServerAdditionalStreams",
                    server.AdditionalStreams.Select(s => new XElement(Ns + "MobileServerAdditionalStream",
                        new XAttribute("IsEnabled", B(s.Enabled)), new XAttribute("Type", s.Type ?? ""),
                        new XAttribute("Width", s.Width), new XAttribute("Height", s.Height)))));

            var configuration = new XElement(Ns + "Configuration", new XAttribute("SenderId", serverId),
                new XAttribute("ServerVersion", server.Version ?? "3.1.0"),
                servers, channels, group, root, mobile);
            if (server.Capabilities != null)
                configuration.Add(new XElement(Ns + "MobileDevicesCapabilities",
                    new XElement(Ns + "Archive", B(server.Capabilities.Archive)), new XElement(Ns + "Hls", B(server.Capabilities.Hls)),
                    new XElement(Ns + "Ptz", B(server.Capabilities.Ptz)), new XElement(Ns + "AppleMobilePush", B(server.Capabilities.MobilePush)),
                    new XElement(Ns + "Profiles", B(server.Capabilities.Profiles))));
            return new XDocument(new XDeclaration("1.0", "utf-8", null), configuration).Declaration + "\n" + configuration;
        }

        /// <summary>ChildSecurityObjects before ChildChannels (the client's reader needs that order); objects without visible channels are left out.</summary>
        static bool FillSecObject(XElement target, SecObject source, HashSet<Guid> visible)
        {
            var children = new XElement(Ns + "ChildSecurityObjects");
            foreach (var child in source.Children)
            {
                var element = new XElement(Ns + "SecObjectInfo", new XAttribute("Name", child.Name ?? ""), new XAttribute("Id", child.Id.ToString()));
                if (FillSecObject(element, child, visible)) children.Add(element);
            }
            var channels = new XElement(Ns + "ChildChannels",
                source.Channels.Where(visible.Contains).Select(id => new XElement(Ns + "ChannelId", id.ToString())));
            target.Add(children, channels);
            return children.HasElements || channels.HasElements;
        }

        // ---- R3: server views ------------------------------------------------------------

        async Task Command(HttpContext ctx)
        {
            var site = CurrentSite();
            var user = await Authenticate(ctx, site);
            if (user == null) return;
            if (string.Equals(Q(ctx, "type"), "runuserscenario", StringComparison.OrdinalIgnoreCase))
            {
                var channel = site.FindChannel(Q(ctx, "channelid"));
                var known = channel?.UserScenarios is JsonElement list && list.ValueKind == JsonValueKind.Array
                    && list.EnumerateArray().Any(s => s.TryGetProperty("Id", out var id) && string.Equals(id.GetString(), Q(ctx, "scenarioid"), StringComparison.OrdinalIgnoreCase));
                if (!user.CanRunUserScenarios || channel == null || user.RightFor(channel.Id) == null) await Text(ctx, 403, AccessDenied);
                else await Text(ctx, known ? 200 : 404, known ? "OK" : "Scenario not found");
                return;
            }
            if (!string.Equals(Q(ctx, "type"), "getprofiles", StringComparison.OrdinalIgnoreCase))
            {
                await Text(ctx, 404, UnknownRequest);
                return;
            }
            var ids = new HashSet<Guid>(Visible(site, user).Select(v => v.Channel.Id));
            var withGrids = !string.Equals(Q(ctx, "withgrids"), "false", StringComparison.OrdinalIgnoreCase);
            var views = site.Views.Select(v => new Dictionary<string, object>
            {
                ["Id"] = v.Id,
                ["Name"] = v.Name,
                ["GridType"] = v.GridType.ValueKind == JsonValueKind.Undefined ? (object)1 : v.GridType,
                ["Cells"] = withGrids
                    ? v.Cells.Where(c => ids.Contains(c.Camera)).Select(c => new { CameraId = c.Camera, c.Position }).ToArray()
                    : Array.Empty<object>(),
            });
            ctx.Response.ContentType = "application/json";
            await ctx.Response.WriteAsync(JsonSerializer.Serialize(views));
        }

        // ---- R4/R5/R6: streams and single frames -------------------------------------------

        async Task Stream(HttpContext ctx, string path)
        {
            var site = CurrentSite();
            var user = await Authenticate(ctx, site);
            if (user == null) return;
            var channel = site.FindChannel(Q(ctx, "channelid"));
            var right = channel == null ? null : user.RightFor(channel.Id);
            if (channel == null || channel.Disabled || right == null)
            {
                await Text(ctx, 404, "Channel not found");
                return;
            }
            var archive = string.Equals(Q(ctx, "mode"), "archive", StringComparison.OrdinalIgnoreCase);
            if (archive ? !(right.Archive && channel.Archiving) : !right.Realtime)
            {
                await Text(ctx, 403, AccessDenied);
                return;
            }

            var r = new StreamRequest { Channel = channel, Archive = archive, StreamType = Q(ctx, "streamtype") ?? "" };
            var asked = Q(ctx, "resolutionx") != null;
            r.Kind = path == "mobile" || (!archive && asked) ? MediaKind.Mjpeg : KindOf(ChosenFormat(channel, r.StreamType, archive));
            if (r.Kind == MediaKind.Mjpeg)
            {
                var middle = site.Server.AdditionalStreams.FirstOrDefault(s => s.Type == "Middle");
                r.Width = QInt(ctx, "resolutionx", path == "mobile" && middle != null ? middle.Width : channel.Width);
                r.Height = QInt(ctx, "resolutiony", path == "mobile" && middle != null ? middle.Height : channel.Height);
            }
            else
            {
                r.Width = channel.Width;
                r.Height = channel.Height;
            }
            r.Fps = Math.Clamp(QInt(ctx, "fps", r.Kind == MediaKind.Mjpeg ? 10 : 25), 1, 30);
            r.Sound = string.Equals(Q(ctx, "sound"), "on", StringComparison.OrdinalIgnoreCase)
                      && channel.Sound && right.Sound && user.CanReceiveSound;
            r.Speed = ParseSpeed(Q(ctx, "speed"));
            r.Forward = !string.Equals(Q(ctx, "isforward"), "false", StringComparison.OrdinalIgnoreCase);

            if (archive)
            {
                var start = SiteTime.ParseRequest(Q(ctx, "starttime"));
                if (start == null)
                {
                    await Text(ctx, 400, "Bad startTime");
                    return;
                }
                r.StartUtc = start.Value;
            }

            using var linked = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted, _stopping.Token);
            try
            {
                if (string.Equals(Q(ctx, "oneframeonly"), "true", StringComparison.OrdinalIgnoreCase))
                {
                    r.Kind = MediaKind.Mjpeg;
                    r.Width = QInt(ctx, "resolutionx", channel.Width);
                    r.Height = QInt(ctx, "resolutiony", channel.Height);
                    if (archive && channel.RecordingAt(r.StartUtc) == null)
                    {
                        await Text(ctx, 404, "No archive frame");
                        return;
                    }
                    await StreamWriter.OneFrame(ctx, r, linked.Token);
                }
                else if (archive) await StreamWriter.Archive(ctx, r, linked.Token);
                else await StreamWriter.Live(ctx, r, linked.Token);
            }
            catch (OperationCanceledException) { }
            catch (IOException) { }
        }

        /// <summary>Format of the stream asked for: main for Primary/Main/Video (and archive), alternative for Secondary/Alt/Alternative, MJPEG for Jpeg/Mobile/SubForTied.</summary>
        static string ChosenFormat(Channel channel, string streamType, bool archive)
        {
            if (archive) return channel.MainFormat;
            switch (streamType.ToLowerInvariant())
            {
                case "secondary": case "alt": case "alternative": case "alternativevideo": return channel.AltFormat;
                case "jpeg": case "mobile": case "subfortied": return "MJPEG";
                default: return channel.MainFormat;
            }
        }

        static MediaKind KindOf(string format)
        {
            var f = (format ?? "").ToLowerInvariant();
            if (f.Contains("jpeg") || f.Contains("jpg")) return MediaKind.Mjpeg;
            if (f.Contains("265") || f.Contains("hevc")) return MediaKind.Hevc;
            return MediaKind.H264;
        }

        /// <summary>"0.5", "2", ... or the enum names Speed05, Speed2, Normal.</summary>
        static double ParseSpeed(string text)
        {
            if (string.IsNullOrEmpty(text)) return 1;
            if (double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) && v > 0) return Math.Min(v, 64);
            var digits = new string(text.Where(char.IsDigit).ToArray());
            if (digits.Length == 0) return 1;
            return digits.StartsWith("0") ? double.Parse("0." + digits.Substring(1), CultureInfo.InvariantCulture) : double.Parse(digits, CultureInfo.InvariantCulture);
        }

        // ---- R7: archive fragments --------------------------------------------------------

        async Task ArchiveFragments(HttpContext ctx)
        {
            var site = CurrentSite();
            var user = await Authenticate(ctx, site);
            if (user == null) return;
            var channel = site.FindChannel(Q(ctx, "channelid"));
            var right = channel == null ? null : user.RightFor(channel.Id);
            if (channel == null || right == null || !right.Archive)
            {
                await Text(ctx, 403, AccessDenied);
                return;
            }
            var from = SiteTime.ParseRequest(Q(ctx, "fromtime")) ?? DateTime.MinValue;
            var to = SiteTime.ParseRequest(Q(ctx, "totime")) ?? DateTime.MaxValue;
            var list = new XElement(Ns + "Fragments",
                channel.Recordings.Where(rec => rec.FromUtc <= to && rec.ToUtc >= from).Select(rec =>
                    new XElement(Ns + "ArchiveFragment",
                        new XElement(Ns + "Id", rec.Guid.ToString()),
                        new XElement(Ns + "FromTime", rec.FromUtc.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture)),
                        new XElement(Ns + "ToTime", rec.ToUtc.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture)))));
            var doc = new XElement(Ns + "ArchiveFragmentsList", list);
            await Text(ctx, 200, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + doc, "application/xml; charset=utf-8");
        }

        // ---- R8: PTZ ------------------------------------------------------------------------

        PtzState PtzStateFor(Guid channel, Site site)
        {
            var c = site.FindChannel(channel);
            if (c?.Ptz == null) return null;
            if (!_ptz.TryGetValue(channel, out var state))
            {
                state = new PtzState
                {
                    Pan = c.Ptz.Home.Pan, Tilt = c.Ptz.Home.Tilt, Zoom = c.Ptz.Home.Zoom,
                    Presets = c.Ptz.Presets.Select(p => new PtzPreset { Name = p.Name, Pan = p.Pan, Tilt = p.Tilt, Zoom = p.Zoom }).ToList(),
                };
                _ptz[channel] = state;
            }
            return state;
        }

        async Task Ptz(HttpContext ctx)
        {
            var site = CurrentSite();
            var user = await Authenticate(ctx, site);
            if (user == null) return;
            var channel = site.FindChannel(Q(ctx, "channelid"));
            var right = channel == null ? null : user.RightFor(channel.Id);
            if (channel?.Ptz == null || right == null || !right.Ptz || !user.CanPtz)
            {
                await Text(ctx, 403, AccessDenied);
                return;
            }
            var command = (Q(ctx, "command") ?? "").ToLowerInvariant();
            var caps = channel.Ptz;
            if (command == "getcapabilities")
            {
                var doc = new XElement("CameraCapabilities",
                    new XElement("PtzCapabilities",
                        new XElement("HomePositionSupports", B(caps.HomePosition)), new XElement("MoveToSupports", B(caps.MoveTo)),
                        new XElement("AreaZoomSupports", B(caps.AreaZoom)), new XElement("ZoomSupports", B(caps.Zoom)),
                        new XElement("ContiniousZoomSupports", B(caps.ContinuousZoom)), new XElement("AbsoluteZoomSupports", B(caps.AbsoluteZoom)),
                        new XElement("MaxMinZoomSupports", B(caps.MaxMinZoom)), new XElement("AutoFocusSupports", B(caps.AutoFocus)),
                        new XElement("ManualFocusSupports", B(caps.ManualFocus)), new XElement("ContiniousFocusSupports", B(caps.ContinuousFocus)),
                        new XElement("AutoIrisSupports", B(caps.AutoIris)), new XElement("ManualIrisSupports", B(caps.ManualIris)),
                        new XElement("InfraredLightSupports", B(caps.InfraredLight)), new XElement("WipersControlSupports", B(caps.Wipers)),
                        new XElement("WasherControlSupports", B(caps.Washer)),
                        new XElement("SupportedStepMoveDirections", caps.StepMoveDirections ?? "None"),
                        new XElement("SupportedContiniousMoveDirections", caps.ContinuousMoveDirections ?? "None")),
                    new XElement("Resolution", new XElement("Width", channel.Width), new XElement("Height", channel.Height)));
                await Text(ctx, 200, doc.ToString(), "application/xml; charset=utf-8");
                return;
            }

            string answer = "OK";
            int status = 200;
            lock (_lock)
            {
                var s = PtzStateFor(channel.Id, site);
                var now = DateTime.UtcNow;
                s.Advance(now);
                double D(string name) => double.TryParse(Q(ctx, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
                DateTime Until() => now.AddMilliseconds(QInt(ctx, "stoptimeout", 400));
                switch (command)
                {
                    case "getpresets":
                        answer = new XElement("ArrayOfString", s.Presets.Select(p => new XElement("string", p.Name))).ToString();
                        break;
                    case "startmove": s.PanSpeed = Math.Clamp(D("panspeed"), -100, 100); s.TiltSpeed = Math.Clamp(D("tiltspeed"), -100, 100); break;
                    case "move": s.Pan = PtzState.WrapPan(s.Pan + D("panstep") / 10); s.Tilt = Math.Clamp(s.Tilt + D("tiltstep") / 10, -90, 90); break;
                    case "startzoom": s.ZoomSpeed = Math.Clamp(D("speed"), -100, 100); s.ZoomUntil = Until(); break;
                    case "zoom": s.Zoom = Math.Clamp(s.Zoom + D("zoomstep") / 10, 1, 20); break;
                    case "startchangefocus": s.FocusSpeed = Math.Clamp(D("speed"), -100, 100); s.FocusUntil = Until(); s.AutoFocus = false; break;
                    case "stop": s.PanSpeed = s.TiltSpeed = s.ZoomSpeed = s.FocusSpeed = 0; break;
                    case "setautofocus": s.AutoFocus = true; break;
                    case "gohome": s.Pan = caps.Home.Pan; s.Tilt = caps.Home.Tilt; s.Zoom = caps.Home.Zoom; break;
                    case "gotopreset":
                        var index = (int)D("presetindex");
                        if (index >= 0 && index < s.Presets.Count) { s.Pan = s.Presets[index].Pan; s.Tilt = s.Presets[index].Tilt; s.Zoom = s.Presets[index].Zoom; }
                        else { answer = "Wrong preset index"; status = 400; }
                        break;
                    case "moveto":
                        var w = D("width"); var h = D("height");
                        if (w > 0 && h > 0)
                        {
                            s.Pan = PtzState.WrapPan(s.Pan + (D("x") / w - 0.5) * 60 / s.Zoom);
                            s.Tilt = Math.Clamp(s.Tilt - (D("y") / h - 0.5) * 34 / s.Zoom, -90, 90);
                        }
                        break;
                    default: answer = UnknownRequest; status = 404; break;
                }
                if (status == 200) { s.LastCommand = command; s.Commands++; }
            }
            await Text(ctx, status, answer, answer.StartsWith("<") ? "application/xml; charset=utf-8" : "text/plain; charset=utf-8");
        }

        // ---- R9: push subscriptions --------------------------------------------------------

        async Task MobilePush(HttpContext ctx)
        {
            var site = CurrentSite();
            var user = await Authenticate(ctx, site);
            if (user == null) return;
            if (!site.Server.MobilePushEnabled || !user.CanReceiveMobilePush)
            {
                await Text(ctx, 403, AccessDenied);
                return;
            }
            var token = Q(ctx, "token") ?? "";
            var id = Q(ctx, "id") ?? "";
            bool Same(PushSubscription s) => s.User == user.Login && (s.Token == token || (id.Length > 0 && s.DeviceId == id));
            string answer;
            lock (_lock)
            {
                switch ((Q(ctx, "mode") ?? "").ToLowerInvariant())
                {
                    case "subscribedevice":
                        _subscriptions.RemoveAll(Same);
                        _subscriptions.Add(new PushSubscription
                        {
                            User = user.Login, Token = token, DeviceId = id, DeviceName = Q(ctx, "devicename"),
                            Os = Q(ctx, "os"), UserType = Q(ctx, "usertype"), SinceUtc = DateTime.UtcNow,
                        });
                        answer = "true";
                        break;
                    case "unsubscribedevice":
                        _subscriptions.RemoveAll(Same);
                        answer = "true";
                        break;
                    case "isdevicesubscribed":
                        answer = _subscriptions.Any(Same) ? "true" : "false";
                        break;
                    default:
                        answer = null;
                        break;
                }
            }
            if (answer == null) await Text(ctx, 404, UnknownRequest);
            else await Text(ctx, 200, answer);
        }
    }
}
